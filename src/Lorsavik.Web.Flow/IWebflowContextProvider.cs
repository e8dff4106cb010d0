namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;

    /// <summary>
    /// An interface to provide a webflow context
    /// </summary>
    public interface IWebflowContextProvider
    {
        /// <summary>
        /// Sets a webflow context
        /// </summary>
        /// <param name="context">Controller context</param>
        /// <param name="webflowContext">Webflow context</param>
        void SetContext(ControllerContext context, WebflowContext webflowContext);

        /// <summary>
        /// Deletes a context
        /// </summary>
        /// <param name="context">A context</param>
        /// <param name="webflowContext">Webflow context</param>
        void DeleteContext(ControllerContext context, WebflowContext webflowContext);

        /// <summary>
        /// Gets a context
        /// </summary>
        /// <param name="context">A controller context</param>
        /// <param name="webflowName">The name of webflow</param>
        /// <returns>New instance of webflow context class</returns>
        WebflowContext GetContext(ControllerContext context, string webflowName);
    }
}
