namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;
    using System.Web.Routing;

    public class WebflowActionAttribute : WebflowAccessableAttribute
    {
        /// <summary>
        /// Called when [action executing].
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The context must be loaded before its current state can be checked.
            base.OnActionExecuting(filterContext);
            WebflowContext webflowContext = WebflowContext.GetCurrent(filterContext.HttpContext);

            RouteData routeData;
            if (!webflowContext.IsCurrentStateValid(filterContext.RequestContext, out routeData))
            {
                // Setting Result skips the action and sends the browser to the route of the state
                // the flow is really in.
                filterContext.Result = routeData.AsRedirectResult();
            }
        }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            // Only a WebflowResult moves the flow; any other result leaves the state as it is.
            var result = filterContext.Result as WebflowResult;

            if (result != null)
            {
                WebflowContext webflowContext = WebflowContext.GetCurrent(filterContext.HttpContext);
                // The transition is applied before the result executes, so WebflowResult sees the
                // new CurrentElement.
                webflowContext.OnAction(result.ActionName, filterContext);
            }

            // no base.OnActionExecuted: the controller's own [WebflowAccessable] saves the context once
            // (saving it here too finished a flow twice at its end state)
        }
    }
}
