/*
 * Describes one device: its GUID and host name, its products with the type, version and loaded
 * plug-in of each, its FTP connection details and its source network card.
 */
using System.Collections.Generic;

namespace Truck.Model.Configuration
{
    /// <summary>
    /// 一台设备的数据
    /// </summary>
    public class CommonData
    {
        public string DeviceGuid { get; set; }

        public string HostName { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers add products without creating one.
        /// </summary>
        public List<ProductInfo> Products { get; set; } = new List<ProductInfo>();

        public FtpInfo DeviceFtpInfo { get; set; } = new FtpInfo();

        public NicModel SourceNicDto { get; set; }
    }

    /// <summary>
    /// 设备上的产品及其插件
    /// </summary>
    public class ProductInfo
    {
        public string ProductType { get; set; }

        public string ProductVersion { get; set; }

        /// <summary>
        /// Stays null until a plug-in is loaded for the product, and Program prints "no plug-in"
        /// for that case.
        /// </summary>
        public Truck.Host.Plugin ProPlugin { get; set; }
    }

    /// <summary>
    /// 设备的Ftp信息
    /// </summary>
    public class FtpInfo
    {
        public string IPAddress { get; set; }

        public string FtpPort { get; set; }

        public string FtpLogin { get; set; }

        public string FtpPassword { get; set; }

        public string FtpDirPath { get; set; }
    }
}
