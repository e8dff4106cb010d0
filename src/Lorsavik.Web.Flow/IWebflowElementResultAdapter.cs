namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;
    using Lorsavik.Web.Flow.Metadata;

    /// <summary>
    /// An interface to add new element to Webflow result
    /// </summary>
    public interface IWebflowElementResultAdapter
    {
        /// <summary>
        /// Method CreateResult
        /// </summary>
        /// <param name="element">Execution element</param>
        /// <param name="context">Controller context</param>
        /// <returns>New instance of ActionResult class</returns>
        ActionResult CreateResult(IExecutionObject element, ControllerContext context);        
    }
}
