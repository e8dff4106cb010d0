/*
 * Turns a transition into a redirect to its target state's route and passes the result through
 * OrAjaxEquivalent with the controller context.
 */
namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;

    using Lorsavik.Web.Flow.Internals;
    using Lorsavik.Web.Flow.Metadata;

    public class TransitionResultAdapter : WebflowElementResultAdapterBase<Transition>
    {
        public override ActionResult CreateResult(Transition element, ControllerContext context)
        {
            var routeData = element.To.RouteData;
            // With no RouteData the redirect carries empty route values. A non-blank RouteName
            // takes precedence; Url is used only when RouteName is blank.
            if (routeData == null)
            {
                return new RedirectToRouteResult(new System.Web.Routing.RouteValueDictionary()).OrAjaxEquivalent(context);
            }

            if (!string.IsNullOrWhiteSpace(routeData.RouteName))
            {
                return new RedirectToRouteResult(routeData.RouteName, routeData.Values).OrAjaxEquivalent(context);
            }

            return new RedirectResult(routeData.Url).OrAjaxEquivalent(context);
        }
    }
}
