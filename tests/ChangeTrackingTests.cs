/*
 * Checks how a plug-in's change reaches the modified-device cache, and what the product-list
 * provider returns to plug-ins. The first test loads one DemoCam device twice and expects the same
 * plug-in both times, and one event object per device and plug-in ID. It then moves parameters
 * away from their defaults and back again.
 */
using System.Collections.Generic;
using System.Linq;
using Truck.Configuration.IPlugin;
using Truck.Unity.Configuration.Data;
using Xunit;

namespace Truck.Unity.Configuration.Lib.Tests
{
    public class ChangeTrackingTests
    {
        [Fact]
        public void APluginsChangeMarksItsDeviceModifiedOnceAndBack()
        {
            TestSupport.InstallStub();
            var device = TestSupport.Device("tracked", "127.0.0.1", "DemoCam");
            var plugin = Assert.Single(TestSupport.Load(device));
            // A second load of the same device is expected to return the registered plug-in, not a
            // new one.
            Assert.Same(plugin, Assert.Single(TestSupport.Load(device)));
            var pluginEvent = PluginEventManager.instance.CreateOrGetEvent(device, plugin.ObjGuid);
            Assert.Same(pluginEvent, PluginEventManager.instance.CreateOrGetEvent(device, plugin.ObjGuid));
            // A different plug-in ID on the same device gives a different event object.
            Assert.NotSame(pluginEvent, PluginEventManager.instance.CreateOrGetEvent(device, "another"));
            var changes = new List<bool>();
            pluginEvent.DeviceChanged += (sender, e) => changes.Add(e.IsModify);
            dynamic remotePlugin = plugin.RemotePlugin;

            remotePlugin.SetParameter("Brightness", "80");
            remotePlugin.SetParameter("Resolution", "640x480");
            // Two change reports leave exactly one record for the device.
            Assert.Single(DataCache.Instance.ModifyCacheData, item => item.DataInfo.DeviceGuid == device.DeviceGuid);

            // DemoCam's defaults are Brightness 50 and Resolution 1920x1080. After this first
            // reset Resolution still differs, so the report is still true. Only the second reset
            // reports false, and that is expected to remove the record.
            remotePlugin.SetParameter("Brightness", "50");
            remotePlugin.SetParameter("Resolution", "1920x1080");
            Assert.DoesNotContain(DataCache.Instance.ModifyCacheData, item => item.DataInfo.DeviceGuid == device.DeviceGuid);
            // The four calls report true (80), true (640x480), true (Brightness back, Resolution
            // still changed) and false (both back).
            Assert.Equal(new[] { true, true, true, false }, changes);
        }

        [Fact]
        public void ProductsOfATypeAreTheCachedDevicesWithAnAddress()
        {
            TestSupport.InstallStub();
            var holder = TestSupport.Device("holder", "127.0.0.1", "DemoCam");
            DataCache.Instance.GetSelectAllCacheData().Add(holder);
            // This device has an empty IP address and is expected to be left out, as is "other"
            // because its product type differs.
            DataCache.Instance.GetSelectAllCacheData().Add(TestSupport.Device("no-address", "", "DemoCam"));
            DataCache.Instance.GetSelectAllCacheData().Add(TestSupport.Device("other", "127.0.0.1", "Other"));

            var products = ProductListProviderUnity.Instacne.Provider.GetProductsOfType("DemoCam");
            var product = Assert.Single(products);
            Assert.Equal("holder", product.HostName);
            Assert.Equal("127.0.0.1", product.Address.ToString());
            Assert.Empty(ProductListProviderUnity.Instacne.Provider.GetProductsOfType("Nothing"));

            dynamic remotePlugin = Assert.Single(TestSupport.Load(holder)).RemotePlugin;
            // GetPeers asks the provider the plug-in was given at load time, so it must list the
            // same single device.
            IList<ProductDescriptor> peers = remotePlugin.GetPeers();
            Assert.Equal(new[] { "holder" }, peers.Select(item => item.HostName));
        }
    }
}
