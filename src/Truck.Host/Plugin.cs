/*
 * Holds the two plug-in records: a catalog entry naming the assembly path and type to create, and
 * a loaded plug-in paired with the ID it is registered under.
 */
using Truck.Configuration.IPlugin;

namespace Truck.Host
{
    /// <summary>
    /// 插件目录项，从 类型_版本.xml 读取
    /// </summary>
    public class PluginCatalogEntry
    {
        public string Name { get; set; }

        public string AssemblyPath { get; set; }

        public string TypeName { get; set; }
    }

    public class Plugin
    {
        public string ObjGuid { get; set; }

        public IConfigurationPlugin RemotePlugin { get; set; }
    }
}
