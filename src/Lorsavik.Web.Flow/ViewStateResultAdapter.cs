/*
 * Renders a view state. It puts the current flow's model into ViewData under the Html helpers' key
 * and marks the response as not cacheable. It then returns the view at ViewPath, sharing the
 * controller's ViewData and TempData.
 */
using System.Web;
using System.Web.Mvc;

namespace Lorsavik.Web.Flow
{
    public class ViewStateResultAdapter : WebflowElementResultAdapterBase<Metadata.ViewState>
    {
        public override ActionResult CreateResult(Metadata.ViewState element, ControllerContext context)
        {
            context.Controller.ViewData[Html.HtmlExtensions.WebflowModelViewDataKey] = WebflowContext.GetCurrent(context.HttpContext).Model;
            context.HttpContext.Response.Cache.SetCacheability(HttpCacheability.NoCache);

            return new ViewResult { ViewName = element.ViewPath, ViewData = context.Controller.ViewData, TempData = context.Controller.TempData };
        }
    }
}
