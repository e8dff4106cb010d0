/*
 * Adapts a delegate to ITransitionCondition: IsValid casts the current flow context's Model to
 * TWebflowModel and passes it, with the controller context, to the delegate.
 */
using System;
using System.Web.Mvc;

namespace Lorsavik.Web.Flow
{
    public class LambdaCondition<TWebflowModel> : ITransitionCondition
    {
        private Func<TWebflowModel, ControllerContext, bool> condition;

        public LambdaCondition(Func<TWebflowModel, ControllerContext, bool> condition)
        {
            this.condition = condition;
        }

        public bool IsValid(ControllerContext context)
        {
            var model = (TWebflowModel)WebflowContext.GetCurrent(context.HttpContext).Model;
            return condition(model, context);
        }
    }
}
