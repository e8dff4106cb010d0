/*
 * Renders FlowButton and FlowImageButton on Signup's Start state through Browser and checks the
 * markup. Each button is a named submit or image input followed by a hidden ActionName input.
 * data-flow-default marks the default transition, and data-val-ignore-rules marks one declared
 * WithoutValidation.
 */
using System;
using Lorsavik.Web.Flow.Html;
using Xunit;

namespace Lorsavik.Web.Flow.Tests
{
    public class HtmlTests
    {
        [Fact]
        public void FlowButtonRefusesAnActionTheStateHasNoTransitionFor()
        {
            var browser = new Browser { View = html => html.FlowButton("Pay", "pay") };
            // The view throws while the page renders, so Get throws. The message names both the
            // action and the state.
            var error = Assert.Throws<ArgumentException>(() => browser.Get("/signup/start"));
            Assert.Contains("'pay'", error.Message);
            Assert.Contains("'Start'", error.Message);
        }

        [Fact]
        public void FlowButtonMarksTheDefaultTransitionAndOneThatSkipsValidation()
        {
            var browser = new Browser { View = html => string.Concat(html.FlowButton("Next", "next", new { @class = "go" }), html.FlowButton("Skip", "skip")) };
            Assert.Equal(
                "<input class=\"go\" data-flow-default=\"false\" name=\"ActionName.next\" type=\"submit\" value=\"Next\" /><input name=\"ActionName\" type=\"hidden\" value=\"next\" />"
                + "<input data-flow-default=\"true\" data-val-ignore-rules=\"true\" name=\"ActionName.skip\" type=\"submit\" value=\"Skip\" /><input name=\"ActionName\" type=\"hidden\" value=\"skip\" />",
                browser.Get("/signup/start").Text);
        }

        [Fact]
        public void FlowImageButtonPostsItsActionByTheImagesCoordinates()
        {
            var browser = new Browser { View = html => string.Concat(html.FlowImageButton("~/next.png", "Next", "next"), html.FlowButton("Skip", "skip")) };
            Assert.Contains("<input data-flow-default=\"false\" name=\"ActionName.next\" src=\"/next.png\" type=\"image\" value=\"Next\" />", browser.Get("/signup/start").Text);
            // An image button posts only its name with .x and .y coordinates, and no plain value;
            // that alone selects next.
            Assert.Equal("/signup/details", browser.Post("/signup/start", "Name=Ann&ActionName.next.x=3&ActionName.next.y=4").Location);
        }
    }
}
