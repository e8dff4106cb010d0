/*
 * Collects one state's outgoing transitions as deferred configurations. Each Transition call adds
 * an entry, and If, AsDefault and WithoutValidation attach actions to the most recent entry.
 * Execute builds every Transition, applies its actions in the order they were added, and stores
 * the resulting array on the state in registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorsavik.Web.Flow.Metadata;
using Lorsavik.Web.Flow.Resources;

namespace Lorsavik.Web.Flow.Fluent
{
    public class FluentTransitionRegister<TWebflowModel>
    {
        private readonly WebflowModel model;
        private readonly State state;
        private readonly IList<TransitionConfiguration> configurations;

        public FluentTransitionRegister(WebflowModel model, State state)
        {
            this.model = model;
            this.state = state;
            configurations = new List<TransitionConfiguration>();
        }

        private TransitionConfiguration LastTransition
        {
            // Configure needs at least one earlier Transition call; with none, the index is -1 and
            // the List indexer throws ArgumentOutOfRangeException.
            get { return configurations[configurations.Count - 1]; }
            set { configurations[configurations.Count - 1] = value; }
        }

        public FluentTransitionRegister<TWebflowModel> Transition(string on)
        {
            return Transition(on, on); // if no goto is set, the on is assumed
        }

        public FluentTransitionRegister<TWebflowModel> Transition(string on, string to)
        {
            // model[to] is looked up only when the configuration runs, so the target state can be
            // registered after this call.
            configurations.Add(new TransitionConfiguration(() => new Transition(on, model[to])));
            return this;
        }

        public FluentTransitionRegister<TWebflowModel> Configure(Action<Transition> action)
        {
            LastTransition.ConfigurationActions.Add(action);
            return this;
        }

        public FluentTransitionRegister<TWebflowModel> WithoutValidation()
        {
            return Configure(t => t.RequireValidModel = false);
        }

        public FluentTransitionRegister<TWebflowModel> If(Func<TWebflowModel, bool> condition)
        {
            // Adapts a model-only condition to the two-argument form, ignoring the controller
            // context.
            return If((TWebflowModel model, System.Web.Mvc.ControllerContext context) => condition(model));
        }

        public FluentTransitionRegister<TWebflowModel> If(Func<TWebflowModel, System.Web.Mvc.ControllerContext, bool> condition)
        {
            return Configure(t => t.ConditionObject = new LambdaCondition<TWebflowModel>(condition));
        }

        public FluentTransitionRegister<TWebflowModel> AsDefault()
        {
            return Configure(t => t.IsDefault = true);
        }

        public void Execute()
        {
            // Each call builds new Transition objects and replaces the state's whole array.
            state.Transitions = configurations.Select(t => t.Execute()).ToArray();
        }

        private class TransitionConfiguration
        {
            private readonly Func<Transition> initiator;

            public TransitionConfiguration(Func<Transition> initiator)
            {
                this.initiator = initiator;
                ConfigurationActions = new List<Action<Transition>>();
            }

            public List<Action<Transition>> ConfigurationActions { get; set; }

            public Transition Execute()
            {
                // For example, Transition("Next").If(c).AsDefault() builds the transition to
                // "Next", then sets its condition, then sets IsDefault.
                var t = initiator();
                foreach (var action in ConfigurationActions)
                {
                    action(t);
                }
                return t;
            }
        }
    }
}
