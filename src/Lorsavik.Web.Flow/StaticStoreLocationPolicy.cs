/*
 * Store location policy that ignores the flow, the request and the operation and returns the
 * location fixed at construction, so every load and save uses the same place.
 */
using System.Web.Mvc;
using System.Xml.Serialization;

namespace Lorsavik.Web.Flow
{
    /// <summary>
    /// Always returns the same store location.
    /// </summary>
    public class StaticStoreLocationPolicy : IStoreLocationPolicy
    {
        private readonly string location;

        public StaticStoreLocationPolicy(string location)
        {
            this.location = location;
        }

        public string GetStoreLocation(WebflowContext webflowContext, ControllerContext context, StoreLocationOperation operation)
        {
            return this.location;
        }
    }
}
