namespace Lorsavik.Web.Flow
{
    using System.Collections.Generic;
    using Lorsavik.Web.Flow.Metadata;
    using System.Web.Mvc;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A dictionary for the context providers
    /// </summary>
    public class WebflowContextProviderDictionary : Dictionary<string, IWebflowContextProvider>
    {
        static WebflowContextProviderDictionary()
        {
            // Must match a key registered in WebflowContextProviders.Providers.
            DefaultStoreLocation = new StaticStoreLocationPolicy("TempData");
        }

        /// <summary>
        /// The Gets or Sets of default store location property
        /// </summary>
        public static IStoreLocationPolicy DefaultStoreLocation { get; set; }

        /// <summary>
        /// Gets the context of a given webflow model
        /// </summary>
        /// <param name="webflowModel">A <see cref="Lorsavik.Web.Flow.Metadata.WebflowModel"/> object to be serialized</param>
        /// <param name="context">A controller context</param>
        /// <param name="webflowName">A name of webflow</param>
        /// <returns>A <see cref="WebflowContext"/> instance, if found; otherwise, <c>null</c>.</returns>
        public WebflowContext GetContext(WebflowModel webflowModel, ControllerContext context, string webflowName)
        {
            // A model's own policy wins over the default. On Load no context exists yet, so null
            // is passed. The returned key must be registered, or the indexer throws
            // KeyNotFoundException.
            IStoreLocationPolicy policy = webflowModel.StoreLocationPolicy ?? DefaultStoreLocation;
            string key = policy.GetStoreLocation(null, context, StoreLocationOperation.Load);
            return this[key].GetContext(context, webflowName);
        }

        /// <summary>
        /// Sets the context of a given webflow model
        /// </summary>
        /// <param name="webflowModel">A <see cref="Lorsavik.Web.Flow.Metadata.WebflowModel"/> object to be deserialized.</param>
        /// <param name="context">Context</param>
        /// <param name="webflowContext">Webflow context</param>
        public void SetContext(WebflowModel webflowModel, ControllerContext context, WebflowContext webflowContext)
        {
            IStoreLocationPolicy policy = webflowModel.StoreLocationPolicy ?? DefaultStoreLocation;
            // Store passes the context, so a policy can choose the location per context.
            string key = policy.GetStoreLocation(webflowContext, context, StoreLocationOperation.Store);
            this[key].SetContext(context,webflowContext);
        }

        /// <summary>
        /// Deletes the context of a given webflow model
        /// </summary>
        /// <param name="webflowModel">A <see cref="Lorsavik.Web.Flow.Metadata.WebflowModel"/> object to be deserialized.</param>
        /// <param name="context">A context</param>
        /// <param name="webflowContext">A Webflow context</param>
        public void DeleteContext(WebflowModel webflowModel, ControllerContext context, WebflowContext webflowContext)
        {
            IStoreLocationPolicy policy = webflowModel.StoreLocationPolicy ?? DefaultStoreLocation;
            // Delete uses the same lookup; the location should be the one the context was stored
            // in.
            string key = policy.GetStoreLocation(webflowContext, context, StoreLocationOperation.Delete);
            this[key].DeleteContext(context, webflowContext);
        }
    }
}
