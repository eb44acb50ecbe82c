/*
 * Answers the plugin host's query for devices that carry a given product type, using the cached
 * device data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Truck.Configuration.IPlugin;
using Truck.Model.Configuration;

namespace Truck.Unity.Configuration.Lib
{
    //DALNOMEXProvider供应商 主要提供符合条件的产品
    public class ProductListProvider : MarshalByRefObject, IProductListProvider
    {
        public IList<ProductDescriptor> GetProductsOfType(string productType)
        {
            var results = new List<ProductDescriptor>();
            SyncListTruck<CommonData> allData =Data.DataCache.Instance.GetSelectAllCacheData();
            foreach (CommonData data in allData)
            {
                // Devices without a source NIC address are skipped, since each descriptor needs an
                // IP.
                if(data.SourceNicDto == null || string.IsNullOrEmpty(data.SourceNicDto.IpAddress))
                {
                    continue;
                }

                // ProductType is matched with case-sensitive Equals, and a device yields one
                // descriptor even if several of its products match.
                if (data.Products.Any(item => item.ProductType.Equals(productType)))
                {
                    // IPAddress.Parse throws on a malformed address, and that exception leaves
                    // this method.
                    ProductDescriptor productDescriptor = new ProductDescriptor(data.HostName,System.Net.IPAddress.Parse(data.SourceNicDto.IpAddress));
                    results.Add(productDescriptor);
                }
                
            }



            return results;
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            
        }

    }
}
