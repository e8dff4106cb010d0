/*
 * Runtime state of one webflow run: the current state, the stack of visited state names and the
 * flow's model object. GetCurrent and SetCurrent keep it for the request in HttpContext.Items.
 * Actions go through CurrentState.OnAction, which picks a transition and calls ChangeState to move
 * the flow and record history.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Lorsavik.Web.Flow.Internals;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow
{
    [Serializable]
    public class WebflowContext
    {
        public WebflowContext()
        {
            History = new Stack<string>();
        }

        internal const string WebflowContextKey = "__CurrentWebflow__";
        /// <summary>
        /// The model, the state and the element are not serialized; after deserialization they stay
        /// null until Webflow is assigned and OnLoad looks the state up by CurrentStateName.
        /// </summary>
        [NonSerialized]
        private WebflowModel webflowModel;

        [NonSerialized]
        private State currentState;

        [NonSerialized]
        private IExecutionObject currentElement;

        public WebflowModel Webflow
        {
            get { return this.webflowModel; }
            set { this.webflowModel = value; }
        }

        public State CurrentState
        {
            get { return this.currentState; }
            set
            {
                this.currentState = value;
                // Keeps CurrentStateName, the only serialized trace of the state, in step with the
                // state object.
                this.CurrentStateName = value.Maybe(v => v.Name);
            }
        }

        /// <summary>
        /// Falls back to the current state when no transition is pending; ChangeState sets the
        /// transition here and OnLoad clears it.
        /// </summary>
        public IExecutionObject CurrentElement { get { return this.currentElement ?? currentState; } set { this.currentElement = value; } }

        public Stack<string> History { get; set; }

        public object Model { get; set; }

        internal string CurrentStateName { get; set; }

        public static WebflowContext GetCurrent(HttpContextBase httpContext)
        {
            return httpContext.Items[WebflowContextKey] as WebflowContext;
        }
        public static void SetCurrent(HttpContextBase httpContext, WebflowContext context)
        {
            httpContext.Items[WebflowContextKey] = context;
        }

        public void OnStart()
        {
            this.CurrentState = Webflow.FirstState;
            this.History.Clear();
            // History begins with only the first state's name, so the "$Back" action from the
            // first state stays there.
            this.History.Push(CurrentState.Name);
            this.Webflow.OnStart(this);
        }

        public void OnFinish()
        {
            this.Webflow.OnFinish(this);
        }

        public void OnStateEnter(ControllerContext context)
        {
            this.CurrentState.OnEnter(this, context);
        }

        public void OnStateLeave(ControllerContext context)
        {
            this.CurrentState.OnLeave(this, context);
        }

        public void OnLoad()
        {
            this.CurrentElement = null;
            // Webflow must be assigned first; an unknown name leaves CurrentState null, which
            // IsCompleted reports as finished.
            this.CurrentState = Webflow[CurrentStateName];
        }

        public void OnSaving()
        {

        }

        /// <summary>
        /// Called when on action.
        /// </summary>
        /// <param name="actionName">Name of the action taken.</param>
        /// <param name="context">The context.</param>
        public void OnAction(string actionName, ControllerContext context)
        {
            this.CurrentState.OnAction(this, actionName, context);
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="transition">The transition.</param>
        public void ChangeState(Transition transition)
        {
            // With history [A, B] and a transition to C, history becomes [A, B, C]. A NoTransition
            // targets the current state without pushing, so redisplaying a state adds no duplicate
            // entry.
            this.CurrentElement = transition;
            this.CurrentState = transition.To;
            if (transition.PushOnStack())
            {
                History.Push(CurrentState.Name);
            }
        }

        /// <summary>
        /// Completes this instance.
        /// </summary>
        public void Complete()
        {
            this.CurrentState = null;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is completed.
        /// </summary>
        /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
        public bool IsCompleted
        {
            get
            {
                // True after Complete, and also whenever no state was resolved, for example after
                // OnLoad with a name the model does not contain.
                return CurrentState == null;
            }
        }

        public bool IsCurrentStateValid(RequestContext context, out RouteData routeData)
        {
            routeData = null;
            // Without a policy any requested state counts as valid and routeData stays null;
            // callers redirect with routeData only when this returns false.
            if (Webflow.CheckStatePolicy == null)
            {
                return true;
            }

            return Webflow.CheckStatePolicy.IsCurrentStateValid(this, context, out routeData);
        }

    }
}
