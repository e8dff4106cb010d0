/*
 * Keeps a static map from each execution element type to a factory that builds its result adapter,
 * filled by the static constructor with four registrations. WebflowResult looks up the current
 * element's runtime type here and runs the new adapter's result.
 */
namespace Lorsavik.Web.Flow
{
    using System;
    using System.Collections.Generic;

    using Lorsavik.Web.Flow.Metadata;

    /// <summary>
    /// The provider catalogue web flow element results
    /// </summary>
    public class WebflowElementResultProvider
    {
        /// <summary>
        /// Keys are exact runtime types, so a subclass needs its own registration; every lookup
        /// invokes the factory and yields a fresh adapter.
        /// </summary>
        internal static readonly Dictionary<Type, Func<IWebflowElementResultAdapter>> Adapters;
        private static readonly object SyncRoot;

        static WebflowElementResultProvider()
        {
            // SyncRoot must exist before Initialize runs, because RegisterAdapter locks on it.
            SyncRoot = new Object();
            Adapters = new Dictionary<Type, Func<IWebflowElementResultAdapter>>();
            Initialize();
        }

        /// <summary>
        /// The method to add a new element to catalogue
        /// </summary>
        /// <typeparam name="TElement">TElement</typeparam>
        /// <typeparam name="TResultAdapter">TResultAdapter</typeparam>
        public static void RegisterAdapter<TElement, TResultAdapter>()
            where TElement : IExecutionObject
            where TResultAdapter : IWebflowElementResultAdapter, new()
        {
            lock (SyncRoot)
            {
                // Registering a type again replaces its earlier factory instead of throwing.
                Adapters[typeof (TElement)] = () => { return new TResultAdapter(); };
            }
        }

        /// <summary>
        /// Initialization method to catalogue 
        /// </summary>
        internal static void Initialize()
        {
            WebflowElementResultProvider.RegisterAdapter<ViewState, ViewStateResultAdapter>();
            WebflowElementResultProvider.RegisterAdapter<Transition, TransitionResultAdapter>();
            // All three transition element types share one adapter.
            WebflowElementResultProvider.RegisterAdapter<NoTransition, TransitionResultAdapter>();
            WebflowElementResultProvider.RegisterAdapter<ActionTransition, TransitionResultAdapter>();
        }
    }
}
