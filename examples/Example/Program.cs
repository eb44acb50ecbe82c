/*
 * Builds one device from the command-line arguments, puts it in the shared device cache, starts
 * the product-list provider and the plug-in loader, then loads the device's plug-ins. It waits
 * until the load callback and the wizard refresh action have each signalled once per product.
 * Then, for each product, it prints the plug-in ID and first-level XML, subscribes to the
 * plug-in's change event and sets a parameter. Last, it prints the host names held in the
 * modified-device cache.
 */
using System;
using System.Linq;
using System.Threading;
using Truck.Model.Configuration;
using Truck.Model.Configuration.Wizard;
using Truck.Unity;
using Truck.Unity.Configuration.Data;
using Truck.Unity.Configuration.Lib;

namespace Example
{
    /// <summary>
    /// Does the host program's part: one device from the arguments, its plug-ins loaded and made to report a change.
    /// Arguments: ftpIp port login password hostName deviceIp type version [type version ...]
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Indexes args[0] to args[5], so at least six arguments are needed.
            var device = new CommonData { DeviceGuid = Guid.NewGuid().ToString(), HostName = args[4], SourceNicDto = new NicModel { IpAddress = args[5] } };
            device.DeviceFtpInfo = new FtpInfo { IPAddress = args[0], FtpPort = args[1], FtpLogin = args[2], FtpPassword = args[3] };
            // Reads type and version pairs from index 6 on, and drops a trailing unpaired
            // argument: with nine arguments only args[6] and args[7] are used.
            for (int i = 6; i + 1 < args.Length; i += 2)
            {
                device.Products.Add(new ProductInfo { ProductType = args[i], ProductVersion = args[i + 1] });
            }
            // The product-list provider and the plug-ins look up devices in this cache, so the
            // device is added before either is started.
            DataCache.Instance.GetSelectAllCacheData().Add(device);
            ProductListProviderUnity.Instacne.Init();
            LoadPluginUnity.Instance.Init();

            // One signal is expected per product. With zero products the events start already set,
            // and the waits return at once.
            var callbacks = new CountdownEvent(device.Products.Count);
            var refreshes = new CountdownEvent(device.Products.Count);
            RefreshUnity.Instance.RefreshOneDevicesInWizard.Add(new RefreshDeviceItem
            {
                DeviceId = device.DeviceGuid,
                RefreshAction = data =>
                {
                    Console.WriteLine(string.Format("wizard refreshed: {0}", data.HostName));
                    refreshes.Signal();
                }
            });
            // The callback runs once per product, as TestSupport.Load also assumes, and counts
            // down the first event.
            LoadPluginUnity.Instance.LoadPlugin(device, plugin => callbacks.Signal());
            callbacks.Wait();
            refreshes.Wait();

            foreach (var product in device.Products)
            {
                string xml;
                // TryGetValue leaves xml null when no XML was cached for the type, and the
                // WriteLine below then prints an empty line.
                FormatDataCache.Instance.FirstLevelConfigs.TryGetValue(product.ProductType, out xml);
                Console.WriteLine(string.Format("{0} {1}: {2}", product.ProductType, product.ProductVersion,
                    product.ProPlugin == null ? "no plug-in" : "plug-in " + product.ProPlugin.ObjGuid));
                if (product.ProPlugin == null)
                    continue;
                Console.WriteLine(xml);
                PluginEventManager.instance.CreateOrGetEvent(device, product.ProPlugin.ObjGuid).DeviceChanged +=
                    (sender, e) => Console.WriteLine(string.Format("DeviceChanged: IsModify={0}", e.IsModify));
                ((dynamic)product.ProPlugin.RemotePlugin).SetParameter("Brightness", "80");
            }
            // Enumerating ModifyCacheData walks a snapshot, so records added by late events are
            // not shown.
            Console.WriteLine(string.Format("modified devices: {0}",
                string.Join(", ", DataCache.Instance.ModifyCacheData.Select(item => item.DataInfo.HostName))));
        }
    }
}
