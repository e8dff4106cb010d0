/*
 * When the request does not match the current state, leaves the flow running and reports the
 * current state's own route as the target; on a match it returns true with a null route.
 */
using System.Web;
using System.Web.Routing;

namespace Lorsavik.Web.Flow
{
    public class GoToCurrentPolicy : ICheckStatePolicy
    {
        public bool IsCurrentStateValid(WebflowContext webflowContext, RequestContext requestContext, out RouteData routeData)
        {
            routeData = null;
            if (!webflowContext.CurrentState.IsRequestedStep(requestContext))
            {
                routeData = webflowContext.CurrentState.RouteData;
                return false;
            }
            return true;
        }
    }
}
