/*
 * Runs before the ASP.NET application starts and registers one instance of each exported,
 * non-abstract WebflowModel subclass in the catalog. Unless the Webflow:AutoRegistration setting
 * is "false", it loads the DLLs in ~/bin into the app domain and then scans the exported types of
 * all loaded assemblies.
 */
using System;
using System.Collections.Generic;

[assembly: System.Web.PreApplicationStartMethod(typeof(Lorsavik.Web.Flow.PreApplicationStart), "Start")]

namespace Lorsavik.Web.Flow
{
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Web.Hosting;

    using Lorsavik.Web.Flow.Metadata;

    public class PreApplicationStart
    {
        public static void Start()
        {
            RegisterWebflowModels();
        }

        private static void RegisterWebflowModels()
        {
            string autoregister = ConfigurationManager.AppSettings["Webflow:AutoRegistration"];
            // A missing setting, or any value other than "false" (case-insensitive), keeps
            // auto-registration on.
            if (autoregister == null || !string.Equals("false", autoregister, StringComparison.InvariantCultureIgnoreCase))
            {
                LoadAssemblies();

                var webflowTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetExportedTypes())
                    .Where(t => typeof(WebflowModel).IsAssignableFrom(t)).ToArray();

                // The base WebflowModel and abstract types are excluded; each remaining type needs
                // a public parameterless constructor, or CreateInstance throws and startup fails.
                foreach (var modelType in
                    webflowTypes.Where(t => t != typeof(WebflowModel) && !t.IsAbstract))
                {
                    var model = (WebflowModel)Activator.CreateInstance(modelType);
                    HashtableWebflowCatalog.Instance.Register(model);
                }
            }
        }

        private static void LoadAssemblies()
        {
            // Loading the bin assemblies first makes their types visible to GetAssemblies; only
            // files whose extension is exactly lowercase ".dll" are loaded.
            IEnumerable<string> fileNames = HostingEnvironment.VirtualPathProvider.GetDirectory("~/bin").Files.Cast<VirtualFileBase>().Select(f => HostingEnvironment.MapPath(f.VirtualPath)).Where(f => Path.GetExtension(f) == ".dll");
            foreach (var fileName in fileNames)
            {
                Assembly.LoadFrom(fileName);
            }
        }
    }
}
