/*
 * Keeps registered flow models in memory under their names in a process-wide singleton, and adds
 * each model's routes to the global RouteTable on registration. Load finds a model by name, and
 * enumeration yields each name and model pair.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Routing;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow
{
    public class HashtableWebflowCatalog : IWebflowCatalog, IEnumerable<KeyValuePair<string, WebflowModel>>
    {
        static HashtableWebflowCatalog()
        {
            Instance = new HashtableWebflowCatalog();
        }

        public static HashtableWebflowCatalog Instance { get; private set; }

        private readonly Hashtable webflowTable = new Hashtable();

        public WebflowModel Load(string name)
        {
            // The Hashtable indexer returns null for an unknown name, so Load returns null rather
            // than throwing.
            return webflowTable[name] as WebflowModel;
        }

        /// <summary>
        /// Adds new webflow for a given name and registers its routes.
        /// </summary>
        /// <param name="model">Webflow model</param>
        public void Register(WebflowModel model)
        {
            if (model == null)
            {
                throw new System.ArgumentNullException("model");
            }
            if (string.IsNullOrWhiteSpace(model.Name))
            {
                throw new System.ArgumentException("model");
            }

            // Assignment replaces any model already held under the same name.
            webflowTable[model.Name] = model;
            model.RegisterRoutes(RouteTable.Routes);
        }

        /// <summary>
        /// Adds new webflow for a given name (alias) and registers its routes.
        /// </summary>
        /// <param name="model">Webflow model</param>
        /// <param name="alias">Webflow name</param>
        public void Register(WebflowModel model, string alias)
        {
            if (model == null)
            {
                throw new System.ArgumentNullException("model");
            }
            if (string.IsNullOrWhiteSpace(alias))
            {
                throw new System.ArgumentException("alias");
            }


            // The alias overwrites the model's own Name, so the same object is renamed before it
            // is stored and its routes are registered.
            model.Name = alias;
            webflowTable[alias] = model;
            model.RegisterRoutes(RouteTable.Routes);
        }

        public void Unregister(string name)
        {
            // Removing a name that is not present does nothing.
            webflowTable.Remove(name);
        }

        public IEnumerator<KeyValuePair<string, WebflowModel>> GetEnumerator()
        {
            // Entries are cast back to string and WebflowModel, the only types that the Register
            // overloads store.
            return webflowTable.Cast<DictionaryEntry>()
                .Select(e => new KeyValuePair<string, WebflowModel>((string)e.Key, (WebflowModel)e.Value))
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
