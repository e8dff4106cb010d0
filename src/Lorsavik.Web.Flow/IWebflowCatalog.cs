namespace Lorsavik.Web.Flow
{
    using System.Linq;
    using Lorsavik.Web.Flow.Metadata;

    /// <summary>
    /// An interface to webflow catalogue
    /// </summary>
    public interface IWebflowCatalog
    {
        /// <summary>
        /// Loads a webflow model from the catalogue
        /// </summary>
        /// <param name="name">The name of webflow</param>
        /// <returns>New instance of Webflow model class</returns>
        WebflowModel Load(string name);
    }
}
