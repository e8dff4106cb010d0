namespace Lorsavik.Web.Flow
{
    using System.Web.Mvc;
    using System.Web.Routing;

    /// <summary>
    /// An interface to the transition condition
    /// </summary>
    public interface ITransitionCondition
    {
        /// <summary>
        /// Checks if it is valid
        /// </summary>
        /// <param name="context">The current controller context</param>
        /// <returns>True, if it is valid; otherwise, False</returns>
        bool IsValid(ControllerContext context);
    }
}
