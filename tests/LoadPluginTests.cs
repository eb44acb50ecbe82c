/*
 * Checks LoadPluginUnity's setup and its loading per device. The first test expects Init to
 * recreate the plug-ins folder and fill the three discovery delegates. It then loads DemoCam for
 * two devices and expects separate plug-in objects, the product's ProPlugin set, the assembly
 * loaded from the plug-ins folder, the first-level XML cached by type and the refresh action run.
 * The second test covers the null results.
 */
using System.IO;
using System.Threading;
using Truck.Model.Configuration.Wizard;
using Truck.Unity.Configuration.Data;
using Truck.Unity.Configuration.Discovery;
using Xunit;

namespace Truck.Unity.Configuration.Lib.Tests
{
    public class LoadPluginTests
    {
        [Fact]
        public void LoadsAPluginForEachDeviceAndReusesIt()
        {
            // PluginFolder is Plugins/DemoCam_1.0, so its parent is the Plugins folder that Init
            // must recreate.
            var pluginsPath = Path.GetDirectoryName(TestSupport.PluginFolder);
            if (Directory.Exists(pluginsPath))
                Directory.Delete(pluginsPath, true);
            LoadPluginUnity.Instance.Init();
            Assert.True(Directory.Exists(pluginsPath));
            Assert.NotNull(DiscoveryPluginUnity.Instance.DownloadPlugin);
            Assert.NotNull(DiscoveryPluginUnity.Instance.CheckPlugin);
            Assert.NotNull(DiscoveryPluginUnity.Instance.LoadPlugin);

            TestSupport.InstallStub();
            var first = TestSupport.Device("first", "127.0.0.1", "DemoCam");
            var second = TestSupport.Device("second", "127.0.0.1", "DemoCam");
            var refreshed = new ManualResetEventSlim();
            RefreshUnity.Instance.RefreshOneDevicesInWizard.Add(new RefreshDeviceItem { DeviceId = first.DeviceGuid, RefreshAction = data => refreshed.Set() });

            var plugin = Assert.Single(TestSupport.Load(first));
            var other = Assert.Single(TestSupport.Load(second));

            Assert.NotNull(plugin);
            // Two devices with the same product type still get one instance each.
            Assert.NotSame(plugin, other);
            Assert.NotSame(plugin.RemotePlugin, other.RemotePlugin);
            Assert.Same(plugin, first.Products[0].ProPlugin);
            Assert.Equal(Path.Combine(TestSupport.PluginFolder, "DemoCam_1.0.dll"), plugin.RemotePlugin.GetType().Assembly.Location);
            Assert.Equal(plugin.RemotePlugin.GetFirstLevelParameterValuesFile(), FormatDataCache.Instance.FirstLevelConfigs["DemoCam"]);
            // The refresh need not have run when Load returns, so the test waits up to five
            // seconds.
            Assert.True(refreshed.Wait(5000));
            Assert.Same(plugin, Assert.Single(TestSupport.Load(first)));
        }

        [Fact]
        public void NoProductsOrAMissingPluginFolderGiveNull()
        {
            // A device with no products still gets one callback, with null.
            Assert.Null(Assert.Single(TestSupport.Load(TestSupport.Device("empty", "127.0.0.1"))));

            Assert.Null(Assert.Single(TestSupport.Load(TestSupport.Device("missing", "127.0.0.1", "Missing"))));
            var log = File.ReadAllText(LogUnity.LogFile);
            Assert.Contains("async load plugin error", log);
            // The missing plug-in's catalog file is looked for as type_version.xml, here
            // Missing_1.0.xml.
            Assert.Contains("Missing_1.0.xml", log);
        }
    }
}
