using System;
using Xunit;

namespace Lorsavik.Web.Flow.Tests
{
    public class TransitionTests
    {
        [Fact]
        public void PostOfAnActionTheStateHasNoTransitionForIsRefused()
        {
            var browser = new Browser();
            browser.Get("/signup/start");
            var error = Assert.Throws<ArgumentException>(() => browser.Post("/signup/start", "Name=Ann&ActionName=pay&ActionName.pay=Pay"));
            Assert.Contains("'pay'", error.Message);
            Assert.Contains("'Start'", error.Message);
        }
    }
}
