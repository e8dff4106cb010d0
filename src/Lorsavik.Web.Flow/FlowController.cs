namespace Lorsavik.Web.Flow
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using System.Web;
    using System.Web.Mvc;
    using Lorsavik.Web.Flow.Internals;
    using Lorsavik.Web.Flow.Metadata;

    /// <summary>
    /// A base class of the Flow controller 
    /// </summary>
    [WebflowAccessable]
    public class FlowController : Controller
    {
        /// <summary>
        /// Information about valid Webflow
        /// </summary>
        public WebflowContext WebflowContext
        {
            // Not cached: each read asks WebflowContext.GetCurrent for the context of the current
            // request, which the [WebflowAccessable] filter loads before the action runs.
            get { return WebflowContext.GetCurrent(HttpContext); }
        }

        /// <summary>
        /// An action for ViewStates
        /// </summary>
        /// <param name="flowName">The current flow name</param>
        /// <param name="actionName">The current action name</param>
        /// <returns>New instance of class WebflowResult</returns>
        [KeepModelState(Order = 999)]
        [HttpGet]
        [WebflowAction(NameByParam = "flowName", Order = 1000)]
        public virtual ActionResult OnState(string flowName, string actionName)
        {
            // A GET only renders. actionName is passed on as the transition name, and
            // WebflowActionAttribute applies it before this result executes.
            return new WebflowResult(actionName, this.WebflowContext.Model);
        }


        /// <summary>
        /// An action for ViewStates
        /// </summary>
        /// <param name="flowName">The current flow name</param>
        /// <param name="actionName">The current action name</param>
        /// <param name="form">Form fields</param>
        /// <returns>New instance of class WebflowResult</returns>

        [WebflowAction(NameByParam = "flowName", Order = 1000)]
        [HttpPost]
        [KeepModelState(Order = 999)]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "We cannot do that because of reflection.")]
        public virtual ActionResult OnState(string flowName, [ModelBinder(typeof(ActionNameBinder))] string actionName, FormCollection form)
        {
            // KeepModelState has the lower Order (999), so its OnActionExecuting runs before the
            // webflow filter (1000) and its OnActionExecuted runs after it.
            var model = this.WebflowContext.Model;
            // A POST expects the current state to be a ViewState; any other state type makes this
            // cast throw InvalidCastException.
            var includeFields = ((ViewState)this.WebflowContext.CurrentState).IncludeFields;
            // IncludeFields is a comma-separated list of the properties to bind. For example,
            // "Name,Email" binds only Name and Email. A null or empty list binds every property.
            // Split does not trim, so list the names without spaces.
            if (string.IsNullOrEmpty(includeFields))
            {
                // The bool result is not checked. Binding errors stay in ModelState, and the
                // transition below still runs.
                this.TryUpdateModel(model.GetType(), model, form);
            }
            else
            {
                this.TryUpdateModel(model.GetType(), model, includeFields.Split(','), form);
            }

            return new WebflowResult(actionName, this.WebflowContext.Model);
        }

        /// <summary>
        /// Method HandleUnknownAction
        /// </summary>
        /// <param name="actionName">The current action name</param>

        protected override void HandleUnknownAction(string actionName)
        {
            // Any action name with no method of its own is served by OnState, and
            // [HttpGet]/[HttpPost] pick the overload. The base handler (404) runs only when no
            // overload matches the request.
            if (!ActionInvoker.InvokeAction(this.ControllerContext, "OnState"))
            {
                base.HandleUnknownAction(actionName);
            }
        }

        #region UpdateModel methods

        /// <summary>
        /// Method TryUpdateModel
        /// </summary>
        /// <param name="type">The current type</param>
        /// <param name="model">The current model</param>
        /// <param name="form">Form fields</param>
        /// <returns>True, if the update was successful; otherwise False</returns>
        protected virtual bool TryUpdateModel(Type type, object model, IValueProvider form)
        {
            // Controller.TryUpdateModel<TModel> needs the type at compile time. Closing it over
            // the runtime type makes binding see the model's real properties rather than those of
            // object. Exceptions arrive wrapped in TargetInvocationException.
            MethodInfo method = tryUpdateModelMethod.MakeGenericMethod(type);
            return (bool)method.Invoke(this, new[] { model, form });
        }

        /// <summary>
        /// Method TryUpdateModel
        /// </summary>
        /// <param name="type">The current type</param>
        /// <param name="model">The current model</param>
        /// <param name="includeProperties">A set of model properties that should be updated</param>
        /// <param name="form">Form fields</param>
        /// <returns>True, if the update was successful; otherwise False</returns>
        protected virtual bool TryUpdateModel(Type type, object model, string[] includeProperties, IValueProvider form)
        {
            MethodInfo method = tryUpdateModelIncludingMethod.MakeGenericMethod(type);
            return (bool)method.Invoke(this, new[] { model, includeProperties, form });
        }

        /// <summary>
        /// Looked up once per AppDomain. Single() fails type initialization unless Controller has
        /// exactly one generic (TModel, IValueProvider) overload.
        /// </summary>
        private static readonly MethodInfo tryUpdateModelMethod = typeof(Controller)
            .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m =>
                m.Name == "TryUpdateModel" &&
                m.IsGenericMethodDefinition &&
                m.GetParameters().Length == 2 &&
                m.GetParameters()[1].ParameterType == typeof(IValueProvider))
            .Single();

        /// <summary>
        /// The overload (TModel, string[] includeProperties, IValueProvider), looked up the same
        /// way.
        /// </summary>
        private static readonly MethodInfo tryUpdateModelIncludingMethod = typeof(Controller)
            .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m =>
                m.Name == "TryUpdateModel" &&
                m.IsGenericMethodDefinition &&
                m.GetParameters().Length == 3 &&
                m.GetParameters()[1].ParameterType == typeof(string[]) &&
                m.GetParameters()[2].ParameterType == typeof(IValueProvider))
            .Single();

        #endregion
    }
}
