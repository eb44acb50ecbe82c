/*
 * Loads plug-in assemblies in-process on a thread-pool task, creates the named type, hands it the
 * provider and registers it by ID in a concurrent map that IsLoaded and GetPlugin read. Init must
 * run first, because the task reads the provider field when it runs.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks;
using Truck.Configuration.IPlugin;

namespace Truck.Host
{
    /// <summary>
    /// 插件宿主：在本进程中加载插件并按ID登记
    /// </summary>
    public class PluginController
    {
        public static PluginController Instance = new PluginController();
        private readonly ConcurrentDictionary<string, Plugin> _plugins = new ConcurrentDictionary<string, Plugin>();
        private IProductListProvider _provider;

        public void Init(IProductListProvider provider)
        {
            _provider = provider;
        }

        public bool IsLoaded(string id)
        {
            return _plugins.ContainsKey(id);
        }

        public Plugin GetPlugin(string id)
        {
            Plugin plugin;
            // An unknown ID leaves plugin null, so the caller gets null.
            _plugins.TryGetValue(id, out plugin);
            return plugin;
        }

        public Task<Plugin> LoadPluginAsync(PluginCatalogEntry entry, string id)
        {
            return Task.Run(() =>
            {
                var assembly = Assembly.LoadFrom(entry.AssemblyPath);
                // GetType with throwOnError true throws if the type is missing, and the cast
                // throws if the type does not implement IConfigurationPlugin. Either exception
                // ends up in the returned task as a fault.
                var remotePlugin = (IConfigurationPlugin)Activator.CreateInstance(assembly.GetType(entry.TypeName, true));
                remotePlugin.SetProductListProvider(_provider);
                var plugin = new Plugin { ObjGuid = id, RemotePlugin = remotePlugin };
                // The indexer replaces any plug-in already registered under the same ID.
                _plugins[id] = plugin;
                return plugin;
            });
        }
    }
}
