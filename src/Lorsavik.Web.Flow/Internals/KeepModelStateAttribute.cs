/*
 * Carries validation state across a flow's redirect. After an action, if the flow stayed on its
 * state (NoTransition), the controller's ModelState is saved to TempData; otherwise the saved
 * ModelState is merged into the current one. Requests with no current flow context are left alone.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow.Internals
{
    public class KeepModelStateAttribute : ActionFilterAttribute
    {
        private const string TempDataKey = "__Webflow_ModelState__";

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var context = WebflowContext.GetCurrent(filterContext.HttpContext);
            var controller = (Controller)filterContext.Controller;
            if (context != null)
            {
                if (context.CurrentElement is NoTransition)
                {
                    controller.TempData[TempDataKey] = controller.ModelState;
                }
                else
                {
                    CopyModelStateFromDictionary(controller.ModelState, controller.TempData);
                }
            }
        }

        private static void CopyModelStateFromDictionary(ModelStateDictionary modelState, IDictionary<string, object> dictionary)
        {
            // The TempData indexer returns null for a missing key, and the as-cast gives null for
            // any other type, so nothing is merged in either case.
            var data = dictionary[TempDataKey] as ModelStateDictionary;
            if (data != null)
            {
                foreach (var item in data)
                {
                    ModelState ms;
                    // An existing key takes the saved value and gains the saved errors after its
                    // own; e.g. a current "Email" entry with one error plus one saved error ends
                    // with two errors.
                    if (modelState.TryGetValue(item.Key, out ms))
                    {
                        ms.Value = item.Value.Value;
                        foreach (var err in item.Value.Errors)
                        {
                            ms.Errors.Add(err);
                        }
                    }
                    else
                    {
                        modelState.Add(item.Key, item.Value);
                    }
                }
            }
        }
    }
}
