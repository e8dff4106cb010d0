/*
 * Checks $Back and $GoTo actions posted by buttons and sent by a link, with the context kept
 * either in TempData or, under HiddenFieldStoreLocation, in the form. The Details helper brings a
 * new Browser to the Details state. It first renders FlowButton and FlowLink there so their markup
 * can be read, then sets the view back to a bare FlowForm for the requests that follow.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Lorsavik.Web.Flow.Html;
using Xunit;

namespace Lorsavik.Web.Flow.Tests
{
    /// <summary>$Back and $GoTo from the buttons and links that a view on Details (and $Back on Start) renders, with either storage.</summary>
    public class HistoryTests : IDisposable
    {
        private readonly Browser browser = new Browser();

        public void Dispose()
        {
            // Returns the model to the default store for the next test.
            Flows.Signup.StoreLocationPolicy = null;
        }

        private Page Details(bool hiddenField)
        {
            // null leaves the model with no policy of its own, so the default store is used.
            Flows.Signup.StoreLocationPolicy = hiddenField ? new HiddenFieldStoreLocation() : null;
            // FlowForm on Start lets the post below carry the context when the hidden field store
            // is in use.
            browser.View = html => html.FlowForm();
            browser.Get("/signup/start");
            browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next");
            browser.View = html => string.Concat(html.FlowForm(), html.FlowButton("Back", "$Back"), html.FlowButton("Restart", "$GoTo:Start"), html.FlowLink("Back", "$Back", null));
            var details = browser.Get("/signup/details");
            Assert.Equal(new[] { "Details", "Start" }, details.Context.History.ToArray()); // rendering left the history as it was
            browser.View = html => html.FlowForm();
            return details;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BackFromAButtonReturnsToThePreviousState(bool hiddenField)
        {
            Details(hiddenField);
            // $Back is named only by the button field ActionName.$Back, with no plain ActionName
            // value.
            Assert.Equal("/signup/start", browser.Post("/signup/details", "ActionName.$Back=Back").Location);
            browser.View = html => string.Concat(html.FlowForm(), html.FlowButton("Back", "$Back"));
            browser.Get("/signup/start");
            Assert.Equal("/signup/start", browser.Post("/signup/start", "ActionName.$Back=Back").Location); // the first state has none before it
            // Back on Start leaves a single Start entry in the history, and an ordinary next still
            // works afterwards.
            Assert.Equal(new[] { "Start" }, browser.Get("/signup/start").Context.History.ToArray());
            Assert.Equal("/signup/details", browser.Post("/signup/start", "Name=Ann&ActionName=next&ActionName.next=Next").Location);
        }

        [Fact]
        public void GoToFromAButtonUnwindsTheHistoryToThatState()
        {
            Details(false);
            // The target state follows the colon in $GoTo:Start. Going there removes the later
            // entries from the history.
            Assert.Equal("/signup/start", browser.Post("/signup/details", "ActionName.$GoTo:Start=Restart").Location);
            Assert.Equal(new[] { "Start" }, browser.Get("/signup/start").Context.History.ToArray());
        }

        [Fact]
        public void BackFromALinkReturnsToThePreviousState()
        {
            // The link is HTML-encoded in the markup. Decoded, its actionName query value %24Back
            // is $Back.
            var link = HttpUtility.HtmlDecode(Regex.Match(Details(false).Text, "href=\"([^\"]*)\"").Groups[1].Value);
            Assert.Equal("/signup/details?actionName=%24Back", link);
            // A GET carrying the action in the query string causes the same transition a post
            // would.
            Assert.Equal("/signup/start", browser.Get(link).Location);
        }
    }
}
