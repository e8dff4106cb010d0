namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;
    using Lorsavik.Web.Flow.Metadata;

    /// <summary>
    /// A class inherited of ActionResult class
    /// </summary>
    public class WebflowResult : ActionResult
    {
        private readonly object model;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebflowResult"/> class.
        /// </summary>
        /// <param name="actionName">The current action</param>
        public WebflowResult(string actionName)
            : this(actionName, null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebflowResult"/> class.
        /// </summary>
        public WebflowResult()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebflowResult"/> class.
        /// </summary>
        /// <param name="model">The current model</param>
        public WebflowResult(object model)
            : this(null, model)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebflowResult"/> class.
        /// </summary>
        /// <param name="actionName">The current action</param>
        /// <param name="model">The current model</param>
        public WebflowResult(string actionName, object model)
        {
            // A null actionName means no transition, because State.OnAction ignores empty names.
            this.model = model;
            this.ActionName = actionName;
        }

        /// <summary>
        /// The Gets and Sets of Action name
        /// </summary>
        public string ActionName { get; private set; }

        /// <summary>
        /// Execute result method
        /// </summary>
        /// <param name="context">The current controller context</param>
        public override void ExecuteResult(ControllerContext context)
        {
            // Only a non-null model replaces ViewData.Model; otherwise whatever the action set
            // stays.
            if (this.model != null)
            {
                context.Controller.ViewData.Model = this.model;
            }

            // By now WebflowActionAttribute.OnActionExecuted has applied the transition, so
            // CurrentElement is the element just reached.
            WebflowContext webflowContext = WebflowContext.GetCurrent(context.HttpContext);

            // An element type with no registered adapter throws KeyNotFoundException.
            IWebflowElementResultAdapter adapter = WebflowElementResultProvider.Adapters[webflowContext.CurrentElement.GetType()].Invoke();

            ActionResult result = adapter.CreateResult(webflowContext.CurrentElement, context);

            result.ExecuteResult(context);
        }
    }
}
