namespace Lorsavik.Web.Flow
{
    using System.Diagnostics.CodeAnalysis;
    using System.Web.Mvc;

    using Lorsavik.Web.Flow.Metadata;

    /// <summary>
    /// Interface Webflow manager
    /// </summary>
    public interface IWebflowManager
    {
        /// <summary>
        /// Method to load a webflow
        /// </summary>
        /// <param name="context">The current context controller</param>
        /// <returns>A new instance of WebflowContext type</returns>
        [SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Load")]
        WebflowContext Load(ControllerContext context);

        /// <summary>
        /// Method to load a webflow
        /// </summary>
        /// <param name="context">The current context controller</param>
        /// <param name="webflowName">The Webflow name</param>
        /// <returns>A new instance of WebflowContext type</returns>
        [SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Load")]
        WebflowContext Load(ControllerContext context, string webflowName);

        /// <summary>
        /// Method to save webflow
        /// </summary>
        /// <param name="context">Save a context of webflow</param>
        void Save(ControllerContext context);
    }
}
