/*
 * Lets the tests drive flows the way a browser would. Each Browser keeps one session and the last
 * page it received. Send builds a faked HttpContextBase for each request, matches it against
 * RouteTable.Routes, creates the controller through ControllerBuilder and executes it. The static
 * constructor sets up state for the whole process once: catalog registrations, an adapter, the
 * only view engine and the controller factory. PageViewEngine reports through its static Rendering
 * page which view was asked for and the ViewContext it rendered with. Post copies the last page's
 * hidden inputs into its form, so a context kept in a hidden field makes the round trip.
 */
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Moq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorsavik.Web.Flow.Tests
{
    /// <summary>
    /// One user's session: sends requests through the route table and MVC's controller factory as MvcHandler does.
    /// Only System.Web's abstractions are faked; views are found by a view engine that renders <see cref="View"/>.
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// Every request from this Browser shares this session, so TempData and anything else kept
        /// in the session carries from one request to the next. A new Browser starts with an empty
        /// session.
        /// </summary>
        private readonly Session session = new Session();
        /// <summary>
        /// Starts as an empty Page, so Post on a new Browser finds no Text and adds no hidden
        /// inputs.
        /// </summary>
        private Page last = new Page();

        /// <summary>
        /// Runs once. The registrations and the replaced engine and factory are global and shared
        /// by every Browser.
        /// </summary>
        static Browser()
        {
            HashtableWebflowCatalog.Instance.Register(Flows.Signup);
            HashtableWebflowCatalog.Instance.Register(Flows.Order);
            WebflowElementResultProvider.RegisterAdapter<Receipt, ReceiptAdapter>();
            // After Clear, PageViewEngine is the only engine, so every view name resolves to it
            // and no view file is needed.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new PageViewEngine());
            ControllerBuilder.Current.SetControllerFactory(new ControllerFactory());
        }

        /// <summary>What a rendered view writes, with the view's HtmlHelper.</summary>
        public System.Func<HtmlHelper, object> View { get; set; }

        /// <summary>
        /// A GET has an empty body and no ajax header.
        /// </summary>
        public Page Get(string url)
        {
            return Send("GET", url, "", false);
        }

        /// <summary>Posts <paramref name="form"/> with the hidden inputs of the last page, as a browser posts its form.</summary>
        public Page Post(string url, string form, bool ajax = false)
        {
            // The pattern only matches inputs whose attributes are in the order name, type, value.
            // Each value is HTML-decoded and then URL-encoded, so a value written as a&amp;b is
            // posted as a%26b.
            foreach (System.Text.RegularExpressions.Match input in System.Text.RegularExpressions.Regex.Matches(last.Text ?? "", "<input name=\"([^\"]*)\" type=\"hidden\" value=\"([^\"]*)\""))
            {
                form += "&" + HttpUtility.UrlEncode(input.Groups[1].Value) + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(input.Groups[2].Value));
            }

            return Send("POST", url, form, ajax);
        }

        private Page Send(string method, string url, string body, bool ajax)
        {
            var page = new Page { Browser = this };
            // Only the part after the first '?' becomes the query string. The path alone, prefixed
            // with '~', is what routing matches.
            var parts = url.Split('?');
            var form = HttpUtility.ParseQueryString(body);
            var query = HttpUtility.ParseQueryString(parts.Length > 1 ? parts[1] : "");
            var headers = new NameValueCollection();
            if (ajax)
            {
                headers["X-Requested-With"] = "XMLHttpRequest";
            }

            // With DefaultValue.Mock, members that are not set up return further mocks instead of
            // null, so MVC can read parts of the request the test does not care about.
            var request = new Mock<HttpRequestBase> { DefaultValue = DefaultValue.Mock };
            request.Setup(r => r.AppRelativeCurrentExecutionFilePath).Returns("~" + parts[0]);
            request.Setup(r => r.PathInfo).Returns("");
            request.Setup(r => r.ContentType).Returns("application/x-www-form-urlencoded");
            request.Setup(r => r.ApplicationPath).Returns("/");
            request.Setup(r => r.HttpMethod).Returns(method);
            request.Setup(r => r.RequestType).Returns(method);
            request.Setup(r => r.Form).Returns(form);
            request.Setup(r => r.QueryString).Returns(query);
            request.Setup(r => r.Headers).Returns(headers);
            // The indexer looks in the form first, then the query string, then the headers. A key
            // present in both the form and the query takes the form value.
            request.Setup(r => r[It.IsAny<string>()]).Returns((string key) => form[key] ?? query[key] ?? headers[key]);
            // Reads that skip request validation see the same collections as the validated ones.
            request.Setup(r => r.Unvalidated.Form).Returns(form);
            request.Setup(r => r.Unvalidated.QueryString).Returns(query);
            var output = new StringWriter();
            var response = new Mock<HttpResponseBase> { DefaultValue = DefaultValue.Mock };
            // Paths come back unchanged, so generated URLs such as /signup/details look exactly as
            // the route table built them.
            response.Setup(r => r.ApplyAppPathModifier(It.IsAny<string>())).Returns((string path) => path);
            // A redirect writes nothing. Its target is kept in Page.Location, which the tests
            // compare against.
            response.Setup(r => r.Redirect(It.IsAny<string>(), It.IsAny<bool>())).Callback((string location, bool end) => page.Location = location);
            response.Setup(r => r.Write(It.IsAny<string>())).Callback((string text) => output.Write(text));
            // Views and direct Write calls share one writer, so both end up in Page.Text.
            response.Setup(r => r.Output).Returns(output);
            var http = new Mock<HttpContextBase> { DefaultValue = DefaultValue.Mock };
            // Each request gets a new Items table, so anything kept in HttpContext.Items lasts for
            // one request only.
            http.Setup(h => h.Items).Returns(new Hashtable());
            http.Setup(h => h.GetService(It.IsAny<System.Type>())).Returns(null);
            http.Setup(h => h.Session).Returns(session);
            http.Setup(h => h.Request).Returns(request.Object);
            http.Setup(h => h.Response).Returns(response.Object);

            // The route matched here must supply a 'controller' value, because GetRequiredString
            // throws when it is missing.
            var requestContext = new RequestContext(http.Object, RouteTable.Routes.GetRouteData(http.Object));
            // The factory below creates either FlowController or OrderController.
            var controller = ControllerBuilder.Current.GetControllerFactory().CreateController(requestContext, requestContext.RouteData.GetRequiredString("controller"));
            // Rendering must be set before Execute, because FindView and Render fill in this page
            // while the result runs.
            PageViewEngine.Rendering = page;
            controller.Execute(requestContext);
            // Text holds everything written to the response: rendered views, and Write calls such
            // as the script sent back for an ajax transition.
            page.Text = output.ToString();
            // Read after the request has run, so Context is the flow state this request left
            // behind.
            page.Context = WebflowContext.GetCurrent(http.Object);
            // Kept so the next Post can read its hidden inputs.
            return last = page;
        }

        /// <summary>Finds controllers by name in the assemblies that ASP.NET's BuildManager would list from ~/bin.</summary>
        private class ControllerFactory : DefaultControllerFactory
        {
            /// <summary>
            /// Only these two controller types are known. First throws InvalidOperationException
            /// for any other name.
            /// </summary>
            protected override System.Type GetControllerType(RequestContext requestContext, string controllerName)
            {
                return new[] { typeof(FlowController), typeof(OrderController) }.First(t => t.Name == controllerName + "Controller");
            }
        }

        /// <summary>
        /// Keeps its values in a Hashtable for as long as the Browser lives. Only the indexer and
        /// Remove are overridden; every other member keeps HttpSessionStateBase's behaviour.
        /// </summary>
        private class Session : HttpSessionStateBase
        {
            private readonly Hashtable items = new Hashtable();

            public override object this[string name]
            {
                get { return items[name]; }
                set { items[name] = value; }
            }

            public override void Remove(string name)
            {
                items.Remove(name);
            }
        }
    }

    /// <summary>What a request answered.</summary>
    public class Page
    {
        public Browser Browser { get; set; }
        /// <summary>
        /// The redirect target, or null when the response did not redirect.
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// The view name MVC last asked the engine for, such as ~/Views/Signup/Start.cshtml, or
        /// null when no view was looked up.
        /// </summary>
        public string ViewPath { get; set; }
        public ViewContext ViewContext { get; set; }
        public string Text { get; set; }
        public WebflowContext Context { get; set; }
    }

    /// <summary>
    /// One instance serves as the engine, the view, and the ViewData container HtmlHelper needs.
    /// Its per-request state lives in the static Rendering page, so only one request can render at
    /// a time.
    /// </summary>
    public class PageViewEngine : IViewEngine, IView, IViewDataContainer
    {
        public static Page Rendering { get; set; }

        public ViewDataDictionary ViewData { get; set; }

        public ViewEngineResult FindPartialView(ControllerContext controllerContext, string partialViewName, bool useCache)
        {
            return FindView(controllerContext, partialViewName, null, useCache);
        }

        public ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
        {
            // Every name is found. The result returns this instance as both the view and the
            // engine.
            Rendering.ViewPath = viewName;
            return new ViewEngineResult(this, this);
        }

        public void ReleaseView(ControllerContext controllerContext, IView view)
        {
        }

        /// <summary>
        /// When Browser.View is null nothing is written here, and Text holds only what the response
        /// wrote directly.
        /// </summary>
        public void Render(ViewContext viewContext, TextWriter writer)
        {
            Rendering.ViewContext = viewContext;
            // HtmlHelper reads ViewData from its container, so ViewData must come from the view
            // context before the helper is created.
            ViewData = viewContext.ViewData;
            if (Rendering.Browser.View != null)
            {
                writer.Write(Rendering.Browser.View(new HtmlHelper(viewContext, this)));
            }
        }
    }
}
