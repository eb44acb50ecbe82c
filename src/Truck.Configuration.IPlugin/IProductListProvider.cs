/*
 * Sets out the contract between host and configuration plug-ins. The host gives each plug-in a
 * provider, through which the plug-in asks for the devices holding a product type, each returned
 * as a host name and IP address. The plug-in in turn reports configuration changes by event and
 * gives its first-level parameter values as text.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Truck.Configuration.IPlugin
{
    /// <summary>
    /// 向插件提供持有某产品类型的设备
    /// </summary>
    public interface IProductListProvider : IDisposable
    {
        IList<ProductDescriptor> GetProductsOfType(string productType);
    }

    public class ProductDescriptor
    {
        public ProductDescriptor(string hostName, IPAddress address)
        {
            HostName = hostName;
            Address = address;
        }

        public string HostName { get; private set; }

        public IPAddress Address { get; private set; }
    }

    /// <summary>
    /// 设备配置插件的接口
    /// </summary>
    public interface IConfigurationPlugin
    {
        /// <summary>
        /// 配置改变，sender为装箱的bool：是否已修改
        /// </summary>
        event EventHandler ConfigurationChanged;

        string GetFirstLevelParameterValuesFile();

        void SetProductListProvider(IProductListProvider provider);
    }
}
