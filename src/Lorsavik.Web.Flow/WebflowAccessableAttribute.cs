/*
 * Action filter that wraps a controller action in a webflow context. Before the action the manager
 * loads the context for the chosen flow name, and after it the manager saves the context. The flow
 * name comes from Name, or from a request value when NameByParam is set and present.
 */
namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;

    public class WebflowAccessableAttribute : ActionFilterAttribute
    {
        private IWebflowManager webflowManager;

        /// <summary>
        /// Gets or sets web flow manager.
        /// </summary>
        /// <value>The manager.</value>
        public IWebflowManager Manager
        {
            // A WebflowManager is created on first use unless one was assigned, so a filter
            // instance keeps the same manager for all its calls.
            get { return this.webflowManager ?? (this.webflowManager = new WebflowManager()); }
            set { this.webflowManager = value; }
        }

        public string Name { get; set; }

        public string NameByParam { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            this.Manager.Load(filterContext.Controller.ControllerContext, this.GetWebflowName(filterContext));
        }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            this.Manager.Save(filterContext.Controller.ControllerContext);
        }

        /// <summary>
        /// Gets the name of the webflow (based on NameByParam and Name).
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        /// <returns></returns>
        protected virtual string GetWebflowName(ActionExecutingContext filterContext)
        {
            string name = this.Name;
            // A request value (query string, form, cookie or server variable) named by NameByParam
            // overrides Name; if it is absent, Name is used, which may itself be null.
            if (!string.IsNullOrWhiteSpace(this.NameByParam))
            {
                var param = filterContext.HttpContext.Request[this.NameByParam];
                if (param != null)
                {
                    name = param;
                }
            }

            return name;
        }
    }
}
