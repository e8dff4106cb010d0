/*
 * For AJAX requests, turns a redirect into a JavaScriptResult that sets window.location, so the
 * browser navigates instead of the XHR following the redirect; other requests get the original
 * result unchanged.
 */
using System.Web.Mvc;

namespace Lorsavik.Web.Flow.Internals
{
    static class AjaxActionResultHelper
    {
        public static ActionResult OrAjaxEquivalent(this RedirectToRouteResult result, ControllerContext context)
        {
            if(context.HttpContext.Request.IsAjaxRequest())
            {
                var urlHelper = new UrlHelper(context.RequestContext);
                return new JavaScriptResult
                {
                    Script = string.Format("window.location = '{0}'", urlHelper.RouteUrl(result.RouteName, result.RouteValues))
                };
            }
            return result;
        }

        public static ActionResult OrAjaxEquivalent(this RedirectResult result, ControllerContext context)
        {
            if(context.HttpContext.Request.IsAjaxRequest())
            {
                return new JavaScriptResult
                {
                    Script = string.Format("window.location = '{0}'", result.Url)
                };
            }
            return result;
        }
    }
}
