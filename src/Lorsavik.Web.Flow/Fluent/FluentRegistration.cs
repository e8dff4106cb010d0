/*
 * Entry points for fluent flow setup. RegisterStates replaces States with a new empty list and
 * hands the callback a state register. It then runs Execute, so view-path defaults and transitions
 * are resolved only after every state has been added.
 */
using System;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow.Fluent
{
    public static class FluentRegistration
    {
        public static WebflowModel<TWebflowModel> RegisterStates<TWebflowModel>(this WebflowModel<TWebflowModel> model, Action<FluentStateRegister<TWebflowModel>> states)
        {
            model.States = new System.Collections.Generic.List<State>();
            var register = new FluentStateRegister<TWebflowModel>(model);
            states(register);
            register.Execute();
            return model;
        }

        public static FluentStateRegister<TState, TWebflowModel> WithView<TState, TWebflowModel>(this FluentStateRegister<TState, TWebflowModel> register, string viewPath)
            where TState : ViewState
        {
            TState state = register.State;
            // Setting a path here stops Execute from applying the default view path to this state.
            state.ViewPath = viewPath;
            return register;
        }
    }
}
