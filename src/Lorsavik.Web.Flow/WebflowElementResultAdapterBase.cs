/*
 * Typed base for result adapters: the non-generic interface method casts the element to TElement
 * and forwards it to the typed CreateResult. An element of another type, or null, throws
 * ArgumentException.
 */
namespace Lorsavik.Web.Flow
{
    using System;
    using System.Web.Mvc;

    using Lorsavik.Web.Flow.Metadata;

    public abstract class WebflowElementResultAdapterBase<TElement> : IWebflowElementResultAdapter where TElement : class, IExecutionObject
    {
        public abstract ActionResult CreateResult(TElement element, ControllerContext context);

        ActionResult IWebflowElementResultAdapter.CreateResult(IExecutionObject element, ControllerContext context)
        {
            var instance = element as TElement;
            if (instance == null)
            {
                throw new ArgumentException("Invalid type");
            }
            return this.CreateResult(instance, context);
        }
    }
}
