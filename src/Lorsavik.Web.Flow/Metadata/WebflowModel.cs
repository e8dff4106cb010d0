/*
 * Describes one webflow: its states, its starting state, and the policies for checking the
 * requested state and choosing where the context is stored. WebflowContext and ActionTransition
 * find states by name through the indexer, OnStart creates the flow's model object, and
 * RegisterRoutes maps a route for each state.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Resources;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using Lorsavik.Web.Flow.Resources;

namespace Lorsavik.Web.Flow.Metadata
{
    public class WebflowModel
    {
        public WebflowModel(string name)
        {
            Name = name;

            // Every model starts with a GoToCurrentPolicy; a subclass may replace it or set it to
            // null, and WebflowContext then accepts any requested state.
            this.CheckStatePolicy = new GoToCurrentPolicy();
        }

        protected WebflowModel() : this(null) { }

        public ICollection<State> States { get; set; }

        public State FirstState { get; set; }

        public ICheckStatePolicy CheckStatePolicy { get; set; }

        public State this[string stateName]
        {
            get
            {
                // Case-insensitive match; returns null for an unknown name, and the first match
                // wins if two names differ only by case.
                return States
                    .FirstOrDefault(e => String.Equals(e.Name, stateName, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public virtual void OnStart(WebflowContext webflowContext)
        {
            webflowContext.Model = Model == null ? null : Activator.CreateInstance(Model); // a model read from a .webflow file has no type
        }

        public virtual void OnFinish(WebflowContext webflowContext)
        {

        }


        internal void RegisterRoutes(RouteCollection routes)
        {
            // Each state's RouteData registers its own route and stamps this flow's Name into it,
            // so every state must have RouteData here.
            foreach (var state in States.Select(s => s.RouteData))
            {
                state.Register(routes, Name);
            }
        }

        public IStoreLocationPolicy StoreLocationPolicy { get; set; }

        public string Name { get; set; }

        public Type Model { get; set; }
    }
}
