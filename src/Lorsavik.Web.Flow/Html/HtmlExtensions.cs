/*
 * Renders a webflow view's controls: buttons and links that name a flow action, and a hidden field
 * carrying the serialized webflow context. Buttons look up their transition through
 * GetTransitionFor. That method accepts an action that ActionTransition can parse, or an event
 * name defined on the current state, and throws ArgumentException for anything else.
 * FlowImageButton reuses FlowButton, and the object overloads turn anonymous attribute objects
 * into dictionaries before delegating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using Lorsavik.Web.Flow.Metadata;
using Lorsavik.Web.Flow.Resources;

namespace Lorsavik.Web.Flow.Html
{
    public static class HtmlExtensions
    {
        internal const string WebflowModelViewDataKey = "__WebflowModel_ViewData_Key";

        public static MvcHtmlString FlowButton(this HtmlHelper html, string buttonText, string actionName)
        {
            return FlowButton(html, buttonText, actionName, (IDictionary<string, object>)null);
        }

        public static MvcHtmlString FlowButton(this HtmlHelper html, string buttonText, string actionName, object htmlAttributes)
        {
            return FlowButton(html, buttonText, actionName, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }

        public static MvcHtmlString FlowButton(this HtmlHelper html, string buttonText, string actionName, IDictionary<string, object> htmlAttributes)
        {
            var transition = GetTransitionFor(html, actionName);

            var button = new TagBuilder("input");
            button.MergeAttributes(htmlAttributes);
            // This replaces any name the caller supplied, so the button's name always carries the
            // action, e.g. "ActionName.Next" for actionName "Next".
            button.MergeAttribute("name", string.Format("ActionName.{0}", actionName), true);
            // MergeAttribute without replace keeps a type or value already in htmlAttributes,
            // which is how FlowImageButton's type "image" survives here.
            button.MergeAttribute("type", "submit");
            button.MergeAttribute("value", buttonText);

            if (transition != null) // there should be no transition during webflow initialization (in entry action)
            {
                // The boolean is lower-cased, so the attribute reads "true" or "false".
                button.MergeAttribute("data-flow-default", transition.IsDefault.ToString().ToLower());
                if (!transition.RequireValidModel)
                {
                    // This is only reached when the transition does not require a valid model, so
                    // the value is always "true".
                    button.MergeAttribute("data-val-ignore-rules", (!transition.RequireValidModel).ToString().ToLower());
                }
            }

            // A hidden ActionName input travels with the button, so the posted form carries the
            // plain action name as well as the button's prefixed name.
            var actionInput = new TagBuilder("input");
            actionInput.MergeAttribute("name", "ActionName");
            actionInput.MergeAttribute("type", HtmlHelper.GetInputTypeString(InputType.Hidden));
            actionInput.MergeAttribute("value", actionName);

            return MvcHtmlString.Create(button.ToString(TagRenderMode.SelfClosing) + actionInput.ToString(TagRenderMode.SelfClosing));
        }

        public static MvcHtmlString FlowImageButton(this HtmlHelper html, string imageUrl, string imageText, string actionName)
        {
            return FlowImageButton(html, imageUrl, imageText, actionName, new System.Web.Routing.RouteValueDictionary());
        }

        public static MvcHtmlString FlowImageButton(this HtmlHelper html, string imageUrl, string imageText, string actionName, object htmlAttributes)
        {
            return FlowImageButton(html, imageUrl, imageText, actionName, HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes));
        }

        public static MvcHtmlString FlowImageButton(this HtmlHelper html, string imageUrl, string imageText, string actionName, IDictionary<string, object> htmlAttributes)
        {
            UrlHelper urlHelper = new UrlHelper(html.ViewContext.RequestContext);
            // This writes into the caller's dictionary; the object overload passes a fresh one
            // built by AnonymousObjectToHtmlAttributes.
            htmlAttributes["type"] = "image";
            htmlAttributes["src"] = urlHelper.Content(imageUrl);

            return FlowButton(html, imageText, actionName, htmlAttributes);
        }

        public static MvcHtmlString FlowLink(this HtmlHelper html, string linkText, string actionName, object htmlAttributes)
        {
            return FlowLink(html, linkText, actionName, new System.Web.Routing.RouteValueDictionary(htmlAttributes));
        }

        public static MvcHtmlString FlowLink(this HtmlHelper html, string linkText, string actionName, IDictionary<string, object> htmlAttributes)
        {
            // A current webflow is required; the link targets the current state's route and keeps
            // its existing route values.
            var webflow = WebflowContext.GetCurrent(html.ViewContext.HttpContext);
            var route = webflow.CurrentState.RouteData;

            var routeValueDictionary = new System.Web.Routing.RouteValueDictionary(route.Values);
            // Add throws ArgumentException if the state's route values already contain an
            // actionName key.
            routeValueDictionary.Add("actionName", actionName);

            return LinkExtensions.RouteLink(html, linkText, route.RouteName, routeValueDictionary, htmlAttributes);
        }

        public static TWebflowModel GetWebflowModel<TWebflowModel>(this ViewDataDictionary viewData)
        {
            // ViewData yields null for a missing key, which casts to null for reference types and
            // throws for value types.
            return (TWebflowModel)viewData[WebflowModelViewDataKey];
        }

        public static MvcHtmlString FlowForm(this HtmlHelper html)
        {
            var flowHtml = new StringBuilder();
            object webflowContext;
            // Without the context in ViewData the helper renders an empty string; the stored value
            // must be a string, or the cast throws.
            if (html.ViewData.TryGetValue(HiddenFieldWebflowContextProvider.WebflowContextKey, out webflowContext))
            {
                var input = new TagBuilder("input");
                input.MergeAttribute("type", "hidden");
                input.MergeAttribute("name", HiddenFieldWebflowContextProvider.WebflowContextKey);
                input.MergeAttribute("value", (string)webflowContext);
                flowHtml.AppendLine(input.ToString());
            }

            return MvcHtmlString.Create(flowHtml.ToString());
        }

        private static Transition GetTransitionFor(HtmlHelper html, string actionName)
        {
            Transition transition = null;
            var webflow = WebflowContext.GetCurrent(html.ViewContext.HttpContext);
            if (webflow != null)
            {
                // a history move ($Back, $GoTo) unwinds the history it is given: parse it on a copy
                var copy = new WebflowContext { Webflow = webflow.Webflow, History = new Stack<string>(webflow.History.Reverse()) };
                // Stack enumerates from the top and its constructor pushes in order, so reversing
                // preserves order: history C (top), B, A enumerates as C,B,A, reverses to A,B,C,
                // and is pushed back with C on top. If parsing fails, the lookup falls back to the
                // current state's transition whose On equals actionName.
                if (!ActionTransition.TryParse(actionName, copy, out transition))
                {
                    transition = webflow.CurrentState.Transitions.FirstOrDefault(t => t.On == actionName);
                }

                // This is reached only when there is a current webflow; without one the method
                // returns null, and FlowButton then adds no flow attributes.
                if (transition == null)
                {
                    throw new ArgumentException(string.Format(WebflowResources.Common_InvalidActionName, actionName, webflow.CurrentStateName), "actionName");
                }
            }

            return transition;
        }
    }
}
