using System;
using System.Web.Mvc;

namespace Lorsavik.Web.Flow.Metadata
{
    [System.Diagnostics.DebuggerDisplay("{On, nq} -> [{To}]")]
    public class Transition : IExecutionObject
    {
        public Transition()
        {

        }

        /// <summary>
        /// Only this constructor turns RequireValidModel on; the parameterless one leaves it false.
        /// </summary>
        public Transition(string on, State to)
        {
            On = on;
            To = to;
            RequireValidModel = true;
        }


        /// <summary>
        /// Name of action (form submit, or other).
        /// </summary>
        public string On { get; set; }

        /// <summary>
        /// Gets a value indicating whether to require a valid model in order to execute the transition.
        /// </summary>
        /// <value><c>true</c> if require; otherwise, <c>false</c>.</value>
        public bool RequireValidModel { get; set; }

        public string Condition { get; set; }
        /// <summary>
        /// Gets or sets the condition object is a preferred way of transition condition definition. It is resolved (if present) by DependencyResolver, with type derived from <c>Condition</c> property.
        /// </summary>
        /// <value>The condition object.</value>
        public ITransitionCondition ConditionObject { get { return conditionObject ?? (conditionObject = InitializeCondition()); } set { conditionObject = value; } }

        public bool IsDefault { get; set; }

        /// <summary>
        /// State that that will be next-step's state.
        /// </summary>
        public State To { get; set; }

        public virtual bool PushOnStack() { return true; }

        public bool IsValid(ControllerContext context)
        {
            // Both checks must pass, and a null ConditionObject counts as satisfied. Reading
            // ConditionObject here may resolve the condition type and throw if Condition names no
            // loadable type.
            return
                (!RequireValidModel || IsModelValid(context))
                &&
                (ConditionObject == null || IsConditionValid(context));
        }

        protected virtual bool IsModelValid(ControllerContext context)
        {
            // Only Controller exposes ModelState, so any other controller kind throws
            // NotSupportedException.
            var controller = context.Controller as Controller;
            if (controller == null)
            {
                throw new NotSupportedException();
            }

            return controller.ModelState.IsValid;
        }

        protected virtual bool IsConditionValid(ControllerContext context)
        {
            return ConditionObject.IsValid(context);
        }

        private ITransitionCondition InitializeCondition()
        {
            // A null or empty Condition means no condition. Type.GetType needs an
            // assembly-qualified name unless the type is in the calling assembly or mscorlib.
            if (!string.IsNullOrEmpty(Condition))
            {
                var conditionType = Type.GetType(Condition);
                if (conditionType != null)
                {
                    // A null result is not cached, so resolution is tried again on every read of
                    // ConditionObject.
                    return (ITransitionCondition)System.Web.Mvc.DependencyResolver.Current.GetService(conditionType);
                }

                throw new ArgumentException(string.Format("There is not type '{0}'", Condition), "Condition");
            }

            return null;
        }

        private ITransitionCondition conditionObject;
    }
}
