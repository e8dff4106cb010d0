/*
 * Holds the route by which a flow state is reached, either a named route with values or a URL, and
 * ties that route to a flow. Register creates the route when it is absent and writes the flow name
 * into its defaults. AsRedirectResult redirects to the named route with the stored values.
 */
namespace Lorsavik.Web.Flow
{
    using System;
    using System.Web.Mvc;
    using System.Web.Routing;

    public class RouteData
    {
        static RouteData()
        {
            WebflowParamName = "flowName";
        }
        public static string WebflowParamName { get; set; }

        public RouteData()
        {
            Values = new RouteValueDictionary();
        }

        public string RouteName { get; set; }

        public RouteValueDictionary Values { get; set; }

        public void Register(RouteCollection routes, string flowName)
        {
            var route = routes[RouteName];
            var mvcRoute = route as Route;
            // A new route takes Values as its defaults; without a controller value it falls back
            // to the Flow controller, limited to FlowController's namespace.
            if (route == null)
            {
                mvcRoute = routes.MapRoute(RouteName, Url);
                foreach (var val in Values)
                {
                    mvcRoute.Defaults[val.Key] = val.Value;
                }
                if (!Values.ContainsKey("controller"))
                {
                    mvcRoute.Defaults["controller"] = "Flow";
                    mvcRoute.DataTokens["Namespaces"] = new[] { typeof(FlowController).Namespace };
                }
            }

            // An existing route that is not a Route, or whose URL differs from a non-null Url,
            // throws ArgumentException. Registering the same route for a second flow overwrites
            // its WebflowParamName default, so the last flow registered wins.
            if (mvcRoute != null && (Url == null || mvcRoute.Url == Url))
            {
                mvcRoute.Defaults[WebflowParamName] = flowName;
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public string Url { get; set; }

        internal ActionResult AsRedirectResult()
        {
            return new RedirectToRouteResult(RouteName, Values);
        }
    }
}
