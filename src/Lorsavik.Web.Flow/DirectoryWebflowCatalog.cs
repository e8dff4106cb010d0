/*
 * Loads flow models from ".webflow" files in a "Webflows" folder under the application base
 * directory, deserializes them with WebflowDeserializer and caches them by name. A
 * FileSystemWatcher on that folder evicts the cached entry whose name matches a file that is
 * changed, renamed or deleted, so the next Load reads that file again. Cache lookups, additions
 * and evictions all go through one ReaderWriterLockSlim.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lorsavik.Web.Flow.Internals;
using Lorsavik.Web.Flow.Metadata;

namespace Lorsavik.Web.Flow
{
    public class DirectoryWebflowCatalog : IWebflowCatalog
    {
        private readonly string lookupDirectory;
        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        private readonly Dictionary<string, WebflowModel> models = new Dictionary<string, WebflowModel>();
        private readonly ReaderWriterLockSlim modelsLock = new ReaderWriterLockSlim();

        public DirectoryWebflowCatalog()
        {
            lookupDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Webflows");
            // The key is the file name without its extension, e.g. a change to "Checkout.webflow"
            // evicts "Checkout"; a rename evicts the old name.
            watcher.Changed += (s, e) => Remove(Path.GetFileNameWithoutExtension(e.Name));
            watcher.Renamed += (s, e) => Remove(Path.GetFileNameWithoutExtension(e.OldName));
            watcher.Deleted += (s, e) => Remove(Path.GetFileNameWithoutExtension(e.Name));
            // Setting FileSystemWatcher.Path throws ArgumentException if the folder does not
            // exist, so the "Webflows" folder must exist before the catalog is constructed.
            watcher.Path = lookupDirectory;
            watcher.EnableRaisingEvents = true;
        }

        public WebflowModel Load(string name)
        {
            using (modelsLock.BeginEnterUpgradeableReadLock())
            {
                WebflowModel model;
                if (!models.TryGetValue(name, out model))
                {
                    // On a miss, LoadFromFile enters its write-lock scope nested inside this one.
                    model = LoadFromFile(name);
                }
                return model;
            }
        }

        private WebflowModel LoadFromFile(string name)
        {
            using (modelsLock.BeginEnterWriteLock())
            {
                var path = Path.Combine(lookupDirectory, name + ".webflow");
                var file = new FileInfo(path);

                if (file.Exists)
                {
                    using (var fileStream = file.OpenRead())
                    {
                        var deserializer = new WebflowDeserializer();
                        var loadedModel = deserializer.Deserialize(fileStream);

                        models.Add(name, loadedModel);
                        return loadedModel;
                    }
                }
                // A missing file raises ArgumentException naming the full path, and nothing is
                // cached for that name.
                throw new ArgumentException(string.Format("No such file: '{0}'", path));
            }
        }

        private void Remove(string name)
        {
            using (modelsLock.BeginEnterWriteLock())
            {
                models.Remove(name);
            }
        }
    }
}
