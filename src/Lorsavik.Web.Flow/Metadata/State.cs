using System;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Lorsavik.Web.Flow.Resources;

namespace Lorsavik.Web.Flow.Metadata
{
    /// <summary>
    /// Shows "Name : TypeName" in the debugger.
    /// </summary>
    [DebuggerDisplay("{Name, nq} : {GetType().Name, nq}")]
    public abstract class State : IExecutionObject
    {
        public string Name { get; set; }
        public bool IsEndState { get; set; }

        public RouteData RouteData { get; set; }

        public State() { }

        /// <summary>
        /// A null or empty actionName changes nothing. A "$" name bypasses Transitions. Otherwise
        /// every transition whose On equals actionName (ordinal) is a candidate.
        /// </summary>
        public virtual void OnAction(WebflowContext webflowContext, string actionName, ControllerContext context)
        {
            if (!String.IsNullOrEmpty(actionName))
            {
                Transition[] transitions = null;
                Transition firstTransition;
                if (!ActionTransition.TryParse(actionName, webflowContext, out firstTransition))
                {
                    // Transitions must be non-null whenever a plain action name arrives.
                    transitions = Transitions.Where(t => t.On == actionName).ToArray();
                }
                else
                {
                    transitions = new[] { firstTransition };
                }

                // A name that matches no transition at all is an error. This is different from
                // matching only transitions whose conditions fail.
                if (transitions.Length == 0)
                {
                    throw new ArgumentException(string.Format(WebflowResources.Common_InvalidActionName, actionName, Name));
                }

                // The first valid transition wins, in declaration order. If none is valid,
                // NoTransition keeps the flow in this state.
                var applicableTransition = transitions.FirstOrDefault(t => t.IsValid(context)) ?? new NoTransition(this);

                webflowContext.ChangeState(applicableTransition);
            }
        }

        /// <summary>
        /// Called when the webflow enters this state.
        /// </summary>
        /// <param name="webflowContext">The webflow context.</param>
        /// <param name="context">The controller context.</param>
        public virtual void OnEnter(WebflowContext webflowContext, ControllerContext context)
        {
        }

        /// <summary>
        /// Called when the webflow leaves this state.
        /// </summary>
        /// <param name="webflowContext">The webflow context.</param>
        /// <param name="context">The controller context.</param>
        public virtual void OnLeave(WebflowContext webflowContext, ControllerContext context)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the specified route context is GET state request.
        /// </summary>
        /// <param name="context">The route context.</param>
        /// <returns><c>true</c> if route context is for current state; otherwise, <c>false</c>.</returns>
        public bool IsRequestedStep(RequestContext context)
        {
            // True when every route value of this state appears with an equal string in the
            // request; extra request values are ignored. For example, {controller=Flow,
            // action=Step1} matches a request of {controller=Flow, action=Step1, flowName=Signup}.
            return !RouteData.Values.Select(ToKeyValuePair)
                .Except(context.RouteData.Values.Select(ToKeyValuePair))
                .Any();
        }

        public Transition[] Transitions { get; set; }


        /// <summary>
        /// Converts to <see cref="T:System.Collections.Generic.KeyValuePair`2[[System.String],[System.Object]]"/> replacing <c>null</c> values with string.Empty.
        /// </summary>
        /// <param name="routeData">The route data.</param>
        /// <returns></returns>
        private static System.Collections.Generic.KeyValuePair<string, object> ToKeyValuePair(System.Collections.Generic.KeyValuePair<string, object> routeData)
        {
            // Comparing string forms lets the int 5 and "5" match, and a null value matches "".
            return new System.Collections.Generic.KeyValuePair<string, object>(routeData.Key, (routeData.Value ?? string.Empty).ToString());
        }
    }
}
