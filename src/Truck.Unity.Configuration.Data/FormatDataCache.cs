/*
 * Keeps the first-level parameter XML per product type. Each update overwrites the earlier value,
 * so devices of the same type share one entry.
 */
using System.Collections.Concurrent;

namespace Truck.Unity.Configuration.Data
{
    public class FormatDataCache
    {
        public static FormatDataCache Instance = new FormatDataCache();

        /// <summary>
        /// 产品类型 -> 插件的一级参数XML
        /// </summary>
        public ConcurrentDictionary<string, string> FirstLevelConfigs = new ConcurrentDictionary<string, string>();

        public void UpdateFirstLevelConfig(string xml, string productType)
        {
            FirstLevelConfigs[productType] = xml;
        }
    }
}
