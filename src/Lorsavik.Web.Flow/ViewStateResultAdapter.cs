using System.Web;
using System.Web.Mvc;

namespace Lorsavik.Web.Flow
{
    public class ViewStateResultAdapter : WebflowElementResultAdapterBase<Metadata.ViewState>
    {
        public override ActionResult CreateResult(Lorsavik.Web.Flow.Metadata.ViewState element, ControllerContext context)
        {
            context.Controller.ViewData["__WebflowModel_ViewData_Key"] = WebflowContext.GetCurrent(context.HttpContext).Model;
            (context).HttpContext.Response.Cache.SetCacheability(HttpCacheability.NoCache);

            var result = new ViewResult { ViewName = element.ViewPath, ViewData = context.Controller.ViewData, TempData = context.Controller.TempData };

            return result;
        }
    }
}
