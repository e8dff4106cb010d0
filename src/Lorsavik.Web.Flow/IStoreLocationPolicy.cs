namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;

    /// <summary>
    /// An interface to the store location policy
    /// </summary>
    public interface IStoreLocationPolicy
    {
        /// <summary>
        /// Gets the store location
        /// </summary>
        /// <param name="webflowContext">A Webflow context</param>
        /// <param name="context">A controller context</param>
        /// <param name="operation">The value of location policy enum</param>
        /// <returns>The name of the store location</returns>
        string GetStoreLocation(WebflowContext webflowContext, ControllerContext context, StoreLocationOperation operation);
    }
}
