using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Lorsavik.Web.Flow.Example
{
    /// <summary>
    /// The application behind Global.asax. It registers no flow itself: Lorsavik.Web.Flow's
    /// PreApplicationStart finds <see cref="SignupFlow"/> in ~/bin and maps its routes.
    /// </summary>
    public class Application : HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
