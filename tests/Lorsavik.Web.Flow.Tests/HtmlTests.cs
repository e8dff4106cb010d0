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
            var error = Assert.Throws<ArgumentException>(() => browser.Get("/signup/start"));
            Assert.Contains("'pay'", error.Message);
            Assert.Contains("'Start'", error.Message);
        }
    }
}
