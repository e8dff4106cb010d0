namespace Lorsavik.Web.Flow
{
    using System.Web.Routing;

    /// <summary>
    /// An interface to the check state policy
    /// </summary>
    public interface ICheckStatePolicy
    {
        /// <summary>
        /// Checks if current state is valid
        /// </summary>
        /// <param name="webflowContext">A webflow context</param>
        /// <param name="requestContext">Request context</param>
        /// <param name="routeData">Route data</param>
        /// <returns>True, if it is valid; otherwise false</returns>
        bool IsCurrentStateValid(WebflowContext webflowContext, RequestContext requestContext, out RouteData routeData);
    }
}
