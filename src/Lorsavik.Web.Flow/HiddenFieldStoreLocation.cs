using System;
using System.Web.Mvc;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow
{
    public class HiddenFieldStoreLocation : IStoreLocationPolicy
    {
        public string GetStoreLocation(WebflowContext webflowContext, ControllerContext context, StoreLocationOperation operation)
        {
            switch (operation)
            {
                case StoreLocationOperation.Load:
                    // On GET load from TempData if redirected, on other requests (POST) from HiddenField
                    return context.HttpContext.Request.RequestType == "GET" ? "TempData" : "HiddenField";
                case StoreLocationOperation.Store:
                case StoreLocationOperation.Delete:
                    // During a transition the user is redirected, so store context in TempData
                    return webflowContext.CurrentElement is Transition ? "TempData" : "HiddenField";
                default:
                    throw new ArgumentOutOfRangeException("operation");
            }
        }
    }
}
