using System;
using System.ComponentModel.DataAnnotations;
using Lorsavik.Web.Flow.Fluent;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow.Example
{
    /// <summary>
    /// What the user enters; serializable, so that the flow's context can also be kept in a hidden field.
    /// </summary>
    [Serializable]
    public class Signup
    {
        [Required(ErrorMessage = "Please enter your name.")]
        public string Name { get; set; }

        public string Email { get; set; }
    }

    /// <summary>
    /// Start -> Details -> Done, walked by the library's generic FlowController; the views are at
    /// the default view path, ~/Views/Signup/{state}.cshtml.
    /// </summary>
    public class SignupFlow : WebflowModel<Signup>
    {
        public SignupFlow() : base("Signup")
        {
            this.RegisterStates(states => states
                .State<ViewState>("Start").IsFirstStep().WithRoutes("SignupStart", null, "signup/start")
                    .WithTransisions(t => t.Transition("next", "Details"))
                .State<ViewState>("Details").WithRoutes("SignupDetails", null, "signup/details")
                    .WithTransisions(t => t.Transition("next", "Done"))
                .State<ViewState>("Done").IsEndStep().WithRoutes("SignupDone", null, "signup/done"));
        }
    }
}
