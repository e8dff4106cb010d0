/*
 * Carries the flow context through the page. SetContext serializes it with the injected formatter
 * into a string placed in ViewData under a fixed key. GetContext deserializes the value sent back
 * under that key on a later request.
 */
using System;
using System.IO;
using System.Web.Mvc;

namespace Lorsavik.Web.Flow
{
    public class HiddenFieldWebflowContextProvider : IWebflowContextProvider
    {
        internal const string WebflowContextKey = "__WebflowContext__";

        private readonly LosFormatterBase formatter;

        public HiddenFieldWebflowContextProvider(LosFormatterBase formatter)
        {
            this.formatter = formatter;
        }

        public void SetContext(ControllerContext context, WebflowContext webflowContext)
        {
            if (webflowContext == null)
            {
                throw new ArgumentNullException("webflowContext");
            }
            using (var textWriter = new StringWriter())
            {
                formatter.Serialize(textWriter, webflowContext);
                // The string goes into ViewData rather than the response, so it comes back only if
                // a view writes it out under WebflowContextKey.
                context.Controller.ViewData[WebflowContextKey] = textWriter.ToString();
            }
        }

        public void DeleteContext(ControllerContext context, WebflowContext webflowContext)
        {
            if (webflowContext == null)
            {
                throw new ArgumentNullException("webflowContext");
            }

            context.Controller.ViewData.Remove(WebflowContextKey);
        }

        public WebflowContext GetContext(ControllerContext context, string webflowName)
        {
            // there may be no context on get, since the user didn't post anything,
            // they requested a url that didn't match the current state of the flow
            var webflowControlValue = context.HttpContext.Request[WebflowContextKey];
            if (!string.IsNullOrWhiteSpace(webflowControlValue))
            {
                return (WebflowContext)formatter.Deserialize(webflowControlValue);
            }

            // A missing or blank value yields null instead of a deserialized context.
            return null;
        }
    }
}
