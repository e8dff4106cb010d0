/*
 * Checks where a flow's context is kept: by default in TempData, and under
 * HiddenFieldStoreLocation in a signed __WebflowContext__ field written by FlowForm. Which store
 * is used is decided per operation from the request type and whether a transition is running.
 * Dispose clears the shared Signup model's policy after each test.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Lorsavik.Web.Flow.Html;
using Lorsavik.Web.Flow.Metadata;
using Moq;
using Xunit;

namespace Lorsavik.Web.Flow.Tests
{
    /// <summary>Where a flow's context is kept: TempData, the hidden field of Html.FlowForm(), or both.</summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// Every page renders only FlowForm, so Text shows whether the hidden field was written.
        /// </summary>
        private readonly Browser browser = new Browser { View = html => html.FlowForm() };

        public void Dispose()
        {
            Flows.Signup.StoreLocationPolicy = null;
        }

        [Fact]
        public void HiddenFieldStoreLocationKeepsTheContextInTheFormOnAStateAndInTempDataAcrossARedirect()
        {
            Flows.Signup.StoreLocationPolicy = new HiddenFieldStoreLocation();
            Assert.Contains("name=\"__WebflowContext__\"", browser.Get("/signup/start").Text);
            // Browser.Post copies the field from the Start page into this post.
            Assert.Equal("/signup/details", browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next").Location);
            Assert.Equal("Ann", ((Signup)browser.Get("/signup/details").Context.Model).Name);
            Assert.Equal("/signup/done", browser.Post("/signup/details", "Age=20&ActionName=next&ActionName.next=Next").Location);
            var done = browser.Get("/signup/done");
            Assert.Equal("~/Views/Shared/Done.cshtml", done.ViewPath);
            // Done ends the flow, so its page carries no context field.
            Assert.DoesNotContain("__WebflowContext__", done.Text);
            var unsigned = new StringWriter(); // a context written without the server's key is refused
            new LosFormatter().Serialize(unsigned, browser.Get("/signup/start").Context);
            // A new Browser has an empty session, so the posted field is its only context, and
            // that field is refused with an HttpException.
            Assert.Throws<HttpException>(() => new Browser().Post("/signup/start", "Name=Eve&ActionName=next&ActionName.next=Next&__WebflowContext__=" + HttpUtility.UrlEncode(unsigned.ToString())));
        }

        [Fact]
        public void AModelsStoreLocationPolicyOverridesTheDefault()
        {
            Assert.DoesNotContain("__WebflowContext__", browser.Get("/signup/start").Text);
            Flows.Signup.StoreLocationPolicy = new StaticStoreLocationPolicy("HiddenField");
            // A new Browser with the same view starts a flow of its own under the new policy.
            Assert.Contains("name=\"__WebflowContext__\"", new Browser { View = browser.View }.Get("/signup/start").Text);
        }

        /// <summary>
        /// A GET loads from TempData after a redirect and stores into the page's field. A POST
        /// loads from the field, and a transition stores into TempData to survive its redirect.
        /// </summary>
        [Theory]
        [InlineData(StoreLocationOperation.Load, "GET", false, "TempData")]
        [InlineData(StoreLocationOperation.Load, "POST", false, "HiddenField")]
        [InlineData(StoreLocationOperation.Store, "POST", true, "TempData")]
        [InlineData(StoreLocationOperation.Store, "GET", false, "HiddenField")]
        public void HiddenFieldStoreLocationPicksTheStoreForEachOperation(StoreLocationOperation operation, string requestType, bool transition, string location)
        {
            var context = new ControllerContext { HttpContext = Mock.Of<HttpContextBase>(h => h.Request.RequestType == requestType) };
            // CurrentElement is a Transition only while a transition is being taken.
            var webflowContext = new WebflowContext { CurrentElement = transition ? new Transition() : null, CurrentState = new ViewState("Start") };
            Assert.Equal(location, new HiddenFieldStoreLocation().GetStoreLocation(webflowContext, context, operation));
        }
    }
}
