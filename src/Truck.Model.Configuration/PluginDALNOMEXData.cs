/*
 * Holds the address, mask and gateway that PluginDALNOMEXUnity.GetData returns for a product type.
 */
namespace Truck.Model.Configuration
{
    /// <summary>
    /// 产品类型的DALNOMEX配置：IP设置
    /// </summary>
    public class PluginDALNOMEXData
    {
        public string IpAddress { get; set; }

        public string SubnetMask { get; set; }

        public string Gateway { get; set; }
    }
}
