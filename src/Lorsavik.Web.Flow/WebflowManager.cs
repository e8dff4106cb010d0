namespace Lorsavik.Web.Flow
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Web.Mvc;

    /// <summary>
    /// The class to manage a webflow
    /// </summary>
    public class WebflowManager : IWebflowManager
    {
        private readonly IWebflowCatalog webflowCatalog;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebflowManager"/> class.
        /// </summary>
        public WebflowManager()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebflowManager"/> class.
        /// </summary>
        public WebflowManager(IWebflowCatalog catalog)
        {
            // A null catalog, including from the parameterless constructor, falls back to the
            // shared HashtableWebflowCatalog instance.
            this.webflowCatalog = catalog ?? HashtableWebflowCatalog.Instance;
        }

        /// <summary>
        /// Loads new context of webflow
        /// </summary>
        /// <param name="context">A context</param>
        /// <returns>New instance of a WebflowContext</returns>
        public WebflowContext Load(ControllerContext context)
        {
            return this.Load(context, null);
        }

        /// <summary>
        /// Loads new context of webflow loaded from context (HiddenField or TempData)
        /// </summary>
        /// <param name="context">A context</param>
        /// <param name="name">The of webflow</param>
        /// <returns>New instance of a WebflowContext, if found; otherwise <c>null</c></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public WebflowContext Load(ControllerContext context, string name)
        {
            var webflowName = name ?? this.GetWebflowName(context.RouteData);

            // Missing, empty or whitespace names fail here, before any catalog lookup.
            if (string.IsNullOrWhiteSpace(webflowName))
            {
                throw new InvalidOperationException("The name of Webflow must be assigned");
            }

            var model = this.webflowCatalog.Load(webflowName);
            var webflowContext = WebflowContextProviders.Providers.GetContext(model, context, webflowName);
            if (webflowContext != null)
            {
                // The restored context is pointed at the model just loaded from the catalog.
                webflowContext.Webflow = model;
                webflowContext.OnLoad();
            }
            else
            {
                webflowContext = new WebflowContext { Webflow = model };
                // A new context gets OnStart; a restored one gets OnLoad above.
                webflowContext.OnStart();
            }

            // Save reads this back through GetCurrent, so Load must run earlier in the same
            // request.
            WebflowContext.SetCurrent(context.HttpContext, webflowContext);
            return webflowContext;
        }

        /// <summary>
        /// Saves context of webflow
        /// </summary>
        /// <param name="context">A context containing information about webflow context</param>
        public void Save(ControllerContext context)
        {
            var webflowContext = WebflowContext.GetCurrent(context.HttpContext);
            // && binds tighter than ||: finish when there is no state, or when the current state
            // is an end state and also the current element.
            if (webflowContext.CurrentState == null || webflowContext.CurrentState.IsEndState && webflowContext.CurrentState == webflowContext.CurrentElement)
            {
                webflowContext.OnFinish();
                WebflowContextProviders.Providers.DeleteContext(webflowContext.Webflow, context, webflowContext);
            }
            else
            {
                WebflowContextProviders.Providers.SetContext(webflowContext.Webflow, context, webflowContext);
            }
        }

        private string GetWebflowName(System.Web.Routing.RouteData routeData)
        {
            object data;
            routeData.Values.TryGetValue(Lorsavik.Web.Flow.RouteData.WebflowParamName, out data);

            // Null when the route has no webflow value or it is not a string; Load then throws.
            return data as string;
        }
    }
}
