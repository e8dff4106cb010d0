/*
 * Defines the flows the tests walk, and the shared instances in Flows that Browser's static
 * constructor registers. SignupFlow has conditional and validation-skipping transitions and counts
 * OnFinish calls. OrderFlow adds its own view path, a controller of its own, and a new state type,
 * Receipt, whose result ReceiptAdapter produces. ShopFlow is registered by CatalogTests under an
 * alias only.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Lorsavik.Web.Flow.Fluent;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow.Tests
{
    /// <summary>
    /// Serializable, so a context holding it can be written to the hidden field and by LosFormatter
    /// in StorageTests.
    /// </summary>
    [Serializable]
    public class Signup
    {
        [Required]
        public string Name { get; set; }

        public int Age { get; set; }
    }

    /// <summary>Start -> Details -> Done, walked by the generic FlowController.</summary>
    public class SignupFlow : WebflowModel<Signup>
    {
        public SignupFlow() : base("Signup") // Details binds only Age
        {
            // On Start, 'skip' skips validation and is the default transition, which FlowButton
            // marks with data-flow-default. On Details, the two 'next' transitions are tried in
            // order: Done while Age >= 18, otherwise back to Start.
            this.RegisterStates(s => s
                .State<ViewState>("Start").IsFirstStep().WithRoutes("SignupStart", null, "signup/start")
                    .WithTransisions(t => t.Transition("next", "Details").Transition("skip", "Done").WithoutValidation().AsDefault())
                .State<ViewState>("Details").WithRoutes("SignupDetails", null, "signup/details")
                    .WithTransisions(t => t.Transition("next", "Done").If(m => m.Age >= 18).Transition("next", "Start").AsDefault())
                .State<ViewState>("Done").IsEndStep().WithRoutes("SignupDone", null, "signup/done").WithView("~/Views/Shared/Done.cshtml"));
            ((ViewState)this["Details"]).IncludeFields = "Age";
        }

        /// <summary>
        /// Incremented by OnFinish. Tests compare its value before and after, because Flows.Signup
        /// lives for the whole run.
        /// </summary>
        public int Finished { get; set; }

        public override void OnFinish(WebflowContext webflowContext)
        {
            Finished++;
        }
    }

    /// <summary>A new element type, answered by <see cref="ReceiptAdapter"/>.</summary>
    public class Receipt : State
    {
    }

    public class ReceiptAdapter : WebflowElementResultAdapterBase<Receipt>
    {
        public override ActionResult CreateResult(Receipt element, ControllerContext context)
        {
            // Answers with plain content built from the state's name and the current model, for
            // example "Done for picked" once Pick has set Name.
            return new ContentResult { Content = element.Name + " for " + ((Signup)WebflowContext.GetCurrent(context.HttpContext).Model).Name };
        }
    }

    /// <summary>Pick -> Done, taken by its own <see cref="OrderController"/>; Done is a <see cref="Receipt"/>.</summary>
    public class OrderFlow : WebflowModel<Signup>
    {
        public OrderFlow() : base("Order")
        {
            // The placeholders are filled with the flow and state names, as in
            // ~/Flows/Order/Pick.cshtml.
            this.RegisterStates(s => s.WithDefaultViewPath("~/Flows/{0}/{1}.cshtml")
                .State<ViewState>("Pick").IsFirstStep().WithRoutes("OrderPick", null, "order/pick")
                    .WithTransisions(t => t.Transition("Done"))
                .State<Receipt>("Done").IsEndStep().WithRoutes("OrderDone", null, "order/done"));
        }
    }

    public class OrderController : FlowController
    {
        /// <summary>
        /// Runs for the Pick state of the same name. It sets Name on the flow model and passes the
        /// posted action name on in the WebflowResult.
        /// </summary>
        [WebflowAction]
        public ActionResult Pick(string actionName)
        {
            ((Signup)this.WebflowContext.Model).Name = "picked";
            return new WebflowResult(actionName);
        }
    }

    /// <summary>Start -> Done, named "Shop" and registered only under the alias "Buy".</summary>
    public class ShopFlow : WebflowModel<Signup>
    {
        public ShopFlow() : base("Shop")
        {
            this.RegisterStates(s => s
                .State<ViewState>("Start").IsFirstStep().WithRoutes("BuyStart", null, "buy/start").WithTransisions(t => t.Transition("next", "Done"))
                .State<ViewState>("Done").IsEndStep().WithRoutes("BuyDone", null, "buy/done"));
        }
    }

    public static class Flows
    {
        /// <summary>
        /// One instance of each for the whole run. Tests that change their policies reset them in
        /// Dispose.
        /// </summary>
        public static readonly SignupFlow Signup = new SignupFlow();
        public static readonly OrderFlow Order = new OrderFlow();
    }
}
