/*
 * Loads a per-product-type JSON configuration from the folder that holds this assembly and
 * deserializes it into PluginDALNOMEXData.
 */
using System;
using System.IO;
using Lib.AppLog;
using Newtonsoft.Json;
using Truck.Model.Configuration;

namespace Truck.Unity.Configuration.Lib
{
    public class PluginDALNOMEXUnity
    {
        public static PluginDALNOMEXUnity instance = new PluginDALNOMEXUnity();
        public PluginDALNOMEXData GetData(string productType)
        {
            try
            {
                var pluginAssemblyLocation = this.GetType().Assembly.Location;
                //获取插件dll的文件夹地址
                var pluginParentFilesLocation = Path.GetDirectoryName(pluginAssemblyLocation);
                // Product type "Cam" reads Cam_DALNOMEXConfig.json beside the assembly.
                var ipJsonStr = File.ReadAllText(Path.Combine(pluginParentFilesLocation, productType + "_DALNOMEXConfig.json"));
                return JsonConvert.DeserializeObject<PluginDALNOMEXData>(ipJsonStr);
            }
            catch (Exception ex)
            {
                // Any read or parse failure is logged and returns null, so callers must check the
                // result.
                Logger.Error(LogUnity.LogFile, "[PluginDALNOMEXUnity]read DALNOMEX config error", ex);
                return null;
            }
        }
    }
}
