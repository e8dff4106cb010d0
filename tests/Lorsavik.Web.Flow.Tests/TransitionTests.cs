/*
 * Checks transitions and requested-state matching outside a full flow: a posted action the state
 * has no transition for, a condition named by its type's assembly-qualified name, and
 * IsRequestedStep against route values.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Lorsavik.Web.Flow.Metadata;
using Moq;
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
            // The post is refused, and the message names both the action and the state.
            var error = Assert.Throws<ArgumentException>(() => browser.Post("/signup/start", "Name=Ann&ActionName=pay&ActionName.pay=Pay"));
            Assert.Contains("'pay'", error.Message);
            Assert.Contains("'Start'", error.Message);
        }

        /// <summary>
        /// A condition that never holds.
        /// </summary>
        public class Closed : ITransitionCondition
        {
            public bool IsValid(ControllerContext context)
            {
                return false;
            }
        }

        [Fact]
        public void AConditionNamedByItsTypeIsCreatedAndAnUnknownTypeIsAnError()
        {
            // The Condition string is a type name that IsValid resolves and instantiates. A null
            // controller context is fine here because Closed ignores it.
            Assert.False(new Transition { Condition = typeof(Closed).AssemblyQualifiedName }.IsValid(null));
            // A name that resolves to no type throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new Transition { Condition = "No.Such.Condition" }.IsValid(null));
        }

        [Fact]
        public void AStateIsRequestedWhenAllItsRouteValuesAreInTheRequest()
        {
            // The state's route values are action Start and an id of null.
            var state = new ViewState("Start") { RouteData = new RouteData { Values = new RouteValueDictionary(new { action = "Start", id = (string)null }) } };
            Func<object, bool> requested = values =>
            {
                var routeData = new System.Web.Routing.RouteData();
                foreach (var value in new RouteValueDictionary(values))
                {
                    routeData.Values.Add(value.Key, value.Value);
                }

                return state.IsRequestedStep(new RequestContext(Mock.Of<HttpContextBase>(), routeData));
            };
            // The request counts as matching even with an extra flowName value and an empty id in
            // place of the null one.
            Assert.True(requested(new { action = "Start", id = "", flowName = "Signup" }));
            // A different action does not match.
            Assert.False(requested(new { action = "Details", id = "" }));
        }
    }
}
