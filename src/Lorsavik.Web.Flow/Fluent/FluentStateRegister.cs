/*
 * Builds a flow's states fluently. The root register adds states to the model and returns a typed
 * register for each state, and every register shares one list of transition registers. First-step,
 * end-step and route settings are applied at once, while view-path defaults and transitions wait
 * for the root register's Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow.Fluent
{
    public class FluentStateRegister<TWebflowModel>
    {
        protected WebflowModel Model { get; private set; }
        protected IList<FluentTransitionRegister<TWebflowModel>> Transitions { get; set; }
        protected string DefaultViewPath { get; set; }

        public FluentStateRegister(WebflowModel model)
        {
            this.Model = model;
            Transitions = new List<FluentTransitionRegister<TWebflowModel>>();
            // In the format, {0} is Model.Name and {1} is the state name, e.g. flow "Checkout" and
            // state "Address" give "~/Views/Checkout/Address.cshtml".
            DefaultViewPath = "~/Views/{0}/{1}.cshtml";
        }

        public FluentStateRegister<TState, TWebflowModel> State<TState>(string name) where TState : State
        {
            // Activator.CreateInstance<TState> requires the state type to have a public
            // parameterless constructor.
            var state = Activator.CreateInstance<TState>();
            state.Name = name;
            Model.States.Add(state);
            return new FluentStateRegister<TState, TWebflowModel>(Model, state, Transitions);
        }

        public FluentStateRegister<TWebflowModel> WithDefaultViewPath(string viewPath)
        {
            DefaultViewPath = viewPath;
            return this;
        }

        public void Execute()
        {
            // Only view states that still have no path get the default, and the default used is
            // the DefaultViewPath of the register that Execute runs on.
            foreach (var viewState in Model.States.OfType<ViewState>().Where(s => s.ViewPath == null))
            {
                viewState.ViewPath = string.Format(DefaultViewPath, Model.Name, viewState.Name);
            }

            foreach (var transition in Transitions)
            {
                transition.Execute();
            }
        }
    }

    public class FluentStateRegister<TState, TWebflowModel> : FluentStateRegister<TWebflowModel>
        where TState : State
    {
        public TState State { get; private set; }

        public FluentStateRegister(WebflowModel model, TState state, IList<FluentTransitionRegister<TWebflowModel>> transitions)
            : base(model)
        {
            State = state;
            // Swapping in the caller's list keeps every state's transition registers in the one
            // list that the root register's Execute walks.
            Transitions = transitions;

            var controllerName = Model.Name + "Controller";
            // Scans the assembly of Model.Model for a FlowController subtype named after the flow,
            // e.g. "CheckoutController" for flow "Checkout". If none exists, ControllerName stays
            // null and WithRoutes adds no controller default.
            if (Model.Model.Assembly.GetTypes().Any(t => t.Name == controllerName && typeof(FlowController).IsAssignableFrom(t))) // find controller for this state
            {
                ControllerName = Model.Name;
            }
        }

        public string ControllerName { get; set; }

        public FluentStateRegister<TState, TWebflowModel> WithTransisions(Action<FluentTransitionRegister<TWebflowModel>> transisions)
        {
            var register = new FluentTransitionRegister<TWebflowModel>(Model, State);
            transisions(register);

            Transitions.Add(register);
            return this;
        }

        public FluentStateRegister<TState, TWebflowModel> IsFirstStep()
        {
            // The model has a single first state, so the last call wins.
            Model.FirstState = State;
            return this;
        }

        public FluentStateRegister<TState, TWebflowModel> IsEndStep()
        {
            State.IsEndState = true;
            return this;
        }

        public FluentStateRegister<TState, TWebflowModel> WithRoutes(RouteData route)
        {
            State.RouteData = route;
            // Fills in missing route values: controller from ControllerName when a controller was
            // found, and action from the state name. For example, state "Address" with empty
            // values gets action "Address".
            if (!State.RouteData.Values.ContainsKey("controller") && ControllerName != null) // add defaults
            {
                State.RouteData.Values["controller"] = ControllerName;
            }
            if (!State.RouteData.Values.ContainsKey("action"))
            {
                State.RouteData.Values["action"] = State.Name;
            }
            return this;
        }

        public FluentStateRegister<TState, TWebflowModel> WithRoutes(string routeName, object routeValues, string url = null)
        {
            return WithRoutes(new RouteData
            {
                Url = url,
                RouteName = routeName,
                Values = new System.Web.Routing.RouteValueDictionary(routeValues)
            });
        }
    }
}
