/*
 * When the request does not match the flow's current state, ends the flow through Complete and
 * reports the first state's route as the redirect target; on a match it returns true with a null
 * route.
 */
using System.Web.Routing;

namespace Lorsavik.Web.Flow
{
    public class ClearWebflowPolicy : ICheckStatePolicy
    {
        public bool IsCurrentStateValid(WebflowContext webflowContext, RequestContext requestContext, out RouteData routeData)
        {
            routeData = null;
            if (!webflowContext.CurrentState.IsRequestedStep(requestContext))
            {
                webflowContext.Complete();
                routeData = webflowContext.Webflow.FirstState.RouteData;
                return false;
            }
            return true;
        }
    }
}
