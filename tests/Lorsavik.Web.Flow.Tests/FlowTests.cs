/*
 * Walks the Signup and Order flows through Browser and asserts the redirects, the view found, and
 * the model each state sees. xUnit creates a new instance for each test, so every test gets a new
 * Browser with an empty session. Flows.Signup is shared by all tests, so Dispose puts back
 * GoToCurrentPolicy after a test has swapped in ClearWebflowPolicy.
 */
using System;
using System.Web.Mvc;
using Lorsavik.Web.Flow.Html;
using Xunit;

namespace Lorsavik.Web.Flow.Tests
{
    /// <summary>A flow walked through the route table, FlowController and its filters, as an MVC application walks it.</summary>
    public class FlowTests : IDisposable
    {
        private readonly Browser browser = new Browser();

        public void Dispose()
        {
            Flows.Signup.CheckStatePolicy = new GoToCurrentPolicy();
        }

        [Fact]
        public void AFlowIsWalkedFromItsFirstStateToItsEndState()
        {
            var start = browser.Get("/signup/start");
            Assert.Equal("~/Views/Signup/Start.cshtml", start.ViewPath);
            // The view's model is the same object held in the flow context.
            Assert.Same(start.Context.Model, start.ViewContext.ViewData.Model);
            Assert.Same(start.Context.Model, start.ViewContext.ViewData.GetWebflowModel<Signup>());

            // A post on a state answers with a redirect to the next state's route, not with a
            // view.
            Assert.Equal("/signup/details", browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next").Location);
            var details = browser.Get("/signup/details");
            Assert.Equal("~/Views/Signup/Details.cshtml", details.ViewPath);
            // The Name bound on Start survives into Details through the stored context.
            Assert.Equal("Ann", ((Signup)details.ViewContext.ViewData.Model).Name);

            // Age 20 meets Details' condition m.Age >= 18, so the first 'next' is taken, to Done.
            Assert.Equal("/signup/done", browser.Post("/signup/details", "Name=Eve&Age=20&ActionName=next&ActionName.next=Next").Location);
            // Read before Done is requested, because reaching the end state runs OnFinish once.
            var finished = Flows.Signup.Finished;
            var done = browser.Get("/signup/done");
            // WithView replaces the default path, which would be ~/Views/Signup/Done.cshtml.
            Assert.Equal("~/Views/Shared/Done.cshtml", done.ViewPath);
            var model = (Signup)done.ViewContext.ViewData.Model;
            Assert.Equal("Ann", model.Name); // Details binds only its IncludeFields
            Assert.Equal(20, model.Age);
            Assert.Equal(finished + 1, Flows.Signup.Finished);

            // The finished flow is gone. Requesting Done again redirects to the first state, whose
            // new model has no Name.
            Assert.Equal("/signup/start", browser.Get("/signup/done").Location);
            Assert.Null(((Signup)browser.Get("/signup/start").Context.Model).Name);
        }

        [Fact]
        public void AFlowsOwnControllerRunsItsStateActionAndFallsBackToOnStateAndItsAdapter()
        {
            var pick = browser.Get("/order/pick");
            // Order's views come from its WithDefaultViewPath. OrderController's Pick action set
            // Name before the view rendered.
            Assert.Equal("~/Flows/Order/Pick.cshtml", pick.ViewPath);
            Assert.Equal("picked", ((Signup)pick.Context.Model).Name);
            // This post takes Pick's single transition, to Done.
            Assert.Equal("/order/done", browser.Post("/order/pick", "ActionName=Done").Location);
            Assert.Equal("Done for picked", browser.Get("/order/done").Text); // the adapter registered for Receipt
        }

        [Fact]
        public void InvalidInputStaysOnItsStateWithItsErrorsUnlessTheTransitionSkipsValidation()
        {
            // An empty Name fails [Required]. The post redirects back to Start, and the next GET
            // still shows the field's error in ModelState.
            Assert.Equal("/signup/start", browser.Post("/signup/start", "Name=&ActionName=next&ActionName.next=Next").Location);
            var start = browser.Get("/signup/start");
            Assert.Equal("Start", start.Context.CurrentState.Name);
            Assert.False(start.ViewContext.ViewData.ModelState.IsValidField("Name"));

            // 'skip' is declared WithoutValidation, so the same empty Name reaches Done.
            Assert.Equal("/signup/done", browser.Post("/signup/start", "Name=&ActionName=skip&ActionName.skip=Skip").Location);
        }

        [Fact]
        public void TheFirstTransitionWhoseConditionHoldsIsTaken()
        {
            browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next");
            // Age 10 fails the condition on Details' first 'next', so the second 'next', to Start,
            // is taken instead.
            Assert.Equal("/signup/start", browser.Post("/signup/details", "Age=10&ActionName=next&ActionName.next=Next").Location);
        }

        [Fact]
        public void AStateRequestedOutOfTurnRedirectsToTheCurrentState()
        {
            // Details is requested before Start has run, so GoToCurrentPolicy redirects to the
            // current state. The same happens in reverse below.
            Assert.Equal("/signup/start", browser.Get("/signup/details").Location);
            browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next");
            Assert.Equal("/signup/details", browser.Get("/signup/start").Location);
        }

        [Fact]
        public void ClearWebflowPolicyStartsTheFlowAnewOnARequestOutOfTurn()
        {
            Flows.Signup.CheckStatePolicy = new ClearWebflowPolicy();
            browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next");
            var finished = Flows.Signup.Finished;
            // Requesting Start while on Details ends the flow, counting one finish, and redirects
            // to Start.
            Assert.Equal("/signup/start", browser.Get("/signup/start").Location);
            Assert.Equal(finished + 1, Flows.Signup.Finished);
            var start = browser.Get("/signup/start");
            Assert.Equal("Start", start.Context.CurrentState.Name);
            // The new context has a new model, and Ann is gone.
            Assert.Null(((Signup)start.Context.Model).Name);
        }

        [Fact]
        public void ATransitionAnsweredToAnAjaxRequestIsAScript()
        {
            // ajax: true adds the X-Requested-With header.
            var page = browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next", ajax: true);
            Assert.Null(page.Location);
            // No redirect is issued; the response writes a script instead, so Location stays null
            // and Text holds the script.
            Assert.Equal("window.location = '/signup/details'", page.Text);
        }
    }
}
