/*
 * Checks the catalogs that hold flow models by name: HashtableWebflowCatalog in memory, and
 * DirectoryWebflowCatalog reading .webflow files from a Webflows folder beside the test binaries.
 * It also checks that PreApplicationStart, run in its own AppDomain with auto-registration turned
 * off, completes without throwing. The first test also walks a flow registered only under an alias
 * through Browser, which touches the shared HashtableWebflowCatalog.Instance that Browser's static
 * constructor fills.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using Lorsavik.Web.Flow.Metadata;
using Moq;
using Xunit;

namespace Lorsavik.Web.Flow.Tests
{
    public class CatalogTests
    {
        [Fact]
        public void AFlowIsRegisteredUnderItsNameOrAnAliasAndUnregistered()
        {
            // A separate catalog, so these entries stay out of the shared Instance that Browser
            // uses.
            var catalog = new HashtableWebflowCatalog();
            var model = new WebflowModel("Empty") { States = new State[0] };
            // The same model is held twice, under its own name and under the alias. Unregistering
            // it by name leaves the alias entry in place.
            catalog.Register(model);
            catalog.Register(model, "Alias");
            Assert.Same(model, catalog.Load("Alias"));
            catalog.Unregister("Empty");
            // Enumerating the catalog yields entries keyed by the name they were registered under.
            Assert.Equal(new[] { "Alias" }, catalog.Select(e => e.Key));

            // The flow is named Shop but only Buy is registered. Its routes still work, and its
            // views keep Shop in the default path.
            HashtableWebflowCatalog.Instance.Register(new ShopFlow(), "Buy"); // walked under the alias alone
            var browser = new Browser();
            Assert.Equal("~/Views/Shop/Start.cshtml", browser.Get("/buy/start").ViewPath);
            // Name plus ActionName and ActionName.next, as a next button posts them. The redirect
            // goes to the Done state's route.
            Assert.Equal("/buy/done", browser.Post("/buy/start", "Name=Ann&ActionName=next&ActionName.next=Next").Location);
            Assert.Equal("~/Views/Shop/Done.cshtml", browser.Get("/buy/done").ViewPath);
        }

        [Fact]
        public void RegisterRefusesANullModelOrABlankName()
        {
            var catalog = new HashtableWebflowCatalog();
            Assert.Throws<ArgumentNullException>(() => catalog.Register(null));
            Assert.Throws<ArgumentNullException>(() => catalog.Register(null, "Alias"));
            // A name consisting of one space counts as blank, just as an empty alias does.
            Assert.Throws<ArgumentException>(() => catalog.Register(new WebflowModel(" ")));
            Assert.Throws<ArgumentException>(() => catalog.Register(new WebflowModel("Empty"), ""));
        }

        [Fact]
        public void PreApplicationStartRegistersNothingWhenAutoRegistrationIsOff()
        {
            // in a domain of its own, whose configuration turns it off: with it on, Start looks for ~/bin and fails outside ASP.NET
            // (and on Mono this domain's ConfigurationManager no longer reads its file once System.Web has started)
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = "AutoRegistrationOff.config" };
            var domain = AppDomain.CreateDomain("AutoRegistrationOff", null, setup);
            try
            {
                // DoCallBack runs Start inside that domain. The test asserts only that Start
                // returns there without an exception.
                domain.DoCallBack(PreApplicationStart.Start);
            }
            finally
            {
                // Unloaded in finally, so the domain goes away even when Start throws.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void DirectoryWebflowCatalogLoadsAWebflowFileAndKeepsItUntilTheFileChanges()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Webflows");
            Directory.CreateDirectory(folder);
            // Both writes produce the same flow, Plan to Booked on 'book', and differ only in the
            // first state. The file is rewritten in place, so the catalog has to notice a change
            // to an existing file.
            Action<string> write = firstState => File.WriteAllText(Path.Combine(folder, "Trip.webflow"),
                "<webflowModel name='Trip' xmlns='http://schemas.microsoft.com/dsltools/Webflow'>"
                + "<firstState><viewStateMoniker name='" + firstState + "'/></firstState>"
                + "<viewState name='Plan'><transition on='book'><viewStateMoniker name='Booked'/></transition></viewState>"
                + "<viewState name='Booked'/></webflowModel>");
            write("Plan");
            var catalog = new DirectoryWebflowCatalog();

            var trip = catalog.Load("Trip");
            Assert.Equal("Trip", trip.Name);
            Assert.Equal("Plan", trip.FirstState.Name);
            // The transition's target is the very object returned by looking up Booked by name, so
            // monikers resolve to the loaded states.
            Assert.Same(trip["Booked"], trip["Plan"].Transitions.Single(t => t.On == "book").To);
            // While the file is unchanged, the cached model comes back.
            Assert.Same(trip, catalog.Load("Trip"));

            write("Booked");
            // Polls up to 100 times at 100 ms intervals, about ten seconds, until Load returns a
            // model other than the cached one, because the reload is not seen at once.
            for (var wait = 0; wait < 100 && catalog.Load("Trip") == trip; wait++)
            {
                Thread.Sleep(100);
            }

            Assert.Equal("Booked", catalog.Load("Trip").FirstState.Name);
            // WebflowManager only needs HttpContext.Items here. A new flow starts at the reloaded
            // first state.
            var context = new ControllerContext(Mock.Of<HttpContextBase>(h => h.Items == new Hashtable()), new System.Web.Routing.RouteData(), new FlowController());
            Assert.Equal("Booked", new WebflowManager(catalog).Load(context, "Trip").CurrentState.Name);
            // An unknown name with no file throws ArgumentException instead of returning null.
            Assert.Throws<ArgumentException>(() => catalog.Load("Nowhere"));
        }
    }
}
