namespace Lorsavik.Web.Flow
{
    using System;
    using System.Web.Mvc;

    /// <summary>
    /// A <see cref="System.Web.Mvc.TempDataDictionary"/>-based context provider.
    /// </summary>
    public class TempDataWebflowContextProvider : IWebflowContextProvider
    {
        /// <summary>
        /// Key pattern with the webflow name in {0}; contexts of the same flow name share one slot,
        /// so storing replaces the earlier one.
        /// </summary>
        private const string WebflowContextKey = "__WebflowContext_{0}__";

        /// <summary>
        /// Saves a specified context
        /// </summary>
        /// <param name="context">Current controller context</param>
        /// <param name="webflowContext">Webflow context</param>
        public void SetContext(ControllerContext context, WebflowContext webflowContext)
        {
            if (webflowContext == null)
            {
                throw new ArgumentNullException("webflowContext");
            }

            string key = this.GetKey(webflowContext);
            context.Controller.TempData[key] = webflowContext;
        }

        /// <summary>
        /// Deletes a specified context
        /// </summary>
        /// <param name="context">Current controller context</param>
        /// <param name="webflowContext">Webflow context</param>
        public void DeleteContext(ControllerContext context, WebflowContext webflowContext)
        {
            if (webflowContext == null)
            {
                throw new ArgumentNullException("webflowContext");
            }

            string key = this.GetKey(webflowContext);
            context.Controller.TempData.Remove(key);
        }

        /// <summary>
        /// Gets context
        /// </summary>
        /// <param name="context">Controller context</param>
        /// <param name="webflowName">The name of Webflow</param>
        /// <returns>New instance of a WebflowContext class</returns>
        public WebflowContext GetContext(ControllerContext context, string webflowName)
        {
            string key = string.Format(WebflowContextKey, webflowName);
            // The as cast yields null both when the key is absent and when the entry is not a
            // WebflowContext.
            return context.Controller.TempData[key] as WebflowContext;
        }

        /// <summary>
        /// Must produce the same key as GetContext or saved contexts are never found; requires
        /// Webflow to be set.
        /// </summary>
        private string GetKey(WebflowContext webflowContext)
        {
            return string.Format(WebflowContextKey, webflowContext.Webflow.Name);
        }
    }
}
