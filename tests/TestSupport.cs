/*
 * Provides the test helpers: installing the DemoCam plug-in files, building devices, loading a
 * device's plug-ins the way the host does, and running a temporary FTP server. Parallel test runs
 * are turned off for the whole assembly, so two tests never use the shared singletons, plug-ins
 * folder or log file at the same time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Truck.Host;
using Truck.Model.Configuration;
using Truck.Unity.Configuration.Lib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Truck.Unity.Configuration.Lib.Tests
{
    internal static class TestSupport
    {
        public const string PluginTypeId = "DemoCam_1.0";
        /// <summary>
        /// Plugins/DemoCam_1.0 under the current directory, where the tests expect the loader to
        /// look for DemoCam version 1.0.
        /// </summary>
        public static readonly string PluginFolder = Path.Combine(Environment.CurrentDirectory, "Plugins", PluginTypeId);

        /// <summary>
        /// Puts the stand-in plug-in's two files where LoadPluginUnity looks for them (or into another folder).
        /// </summary>
        public static void InstallStub(string folder = null)
        {
            folder = folder ?? PluginFolder;
            Directory.CreateDirectory(folder);
            foreach (var extension in new[] { ".dll", ".xml" })
            {
                // Copies from the build output with overwrite on, so installing again does not
                // throw.
                File.Copy(Path.Combine(AppContext.BaseDirectory, PluginTypeId + extension), Path.Combine(folder, PluginTypeId + extension), true);
            }
        }

        public static CommonData Device(string hostName, string ipAddress, params string[] productTypes)
        {
            var device = new CommonData { DeviceGuid = Guid.NewGuid().ToString(), HostName = hostName, SourceNicDto = new NicModel { IpAddress = ipAddress } };
            foreach (var productType in productTypes)
            {
                // Every product gets version 1.0, to match PluginTypeId.
                device.Products.Add(new ProductInfo { ProductType = productType, ProductVersion = "1.0" });
            }
            return device;
        }

        /// <summary>
        /// Calls LoadPlugin as the host program does and waits for its callbacks.
        /// </summary>
        public static List<Plugin> Load(CommonData device)
        {
            // Both singletons are started on every call, the provider before the loader.
            ProductListProviderUnity.Instacne.Init();
            LoadPluginUnity.Instance.Init();
            var plugins = new List<Plugin>();
            // The count is at least 1 because a device with no products still gets one null
            // callback. For three products it is 3.
            var callbacks = new CountdownEvent(Math.Max(1, device.Products.Count));
            LoadPluginUnity.Instance.LoadPlugin(device, plugin =>
            {
                // Callbacks may arrive on several threads, so the shared list is locked.
                lock (plugins)
                {
                    plugins.Add(plugin);
                }
                callbacks.Signal();
            });
            // After 20 seconds the test fails on the assertion instead of hanging.
            Assert.True(callbacks.Wait(TimeSpan.FromSeconds(20)));
            return plugins;
        }
    }

    /// <summary>
    /// Debian's python3-pyftpdlib serving a folder that holds DemoCam_1.0/ on 127.0.0.1.
    /// </summary>
    public sealed class FtpServer : IDisposable
    {
        public const string Login = "device";
        public const string Password = "secret";
        private readonly Process _process;
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public FtpServer()
        {
            TestSupport.InstallStub(Path.Combine(_root, TestSupport.PluginTypeId));
            // Port 0 lets the system pick a free port. The listener is stopped again so the server
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            _process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -u {1} -P {2} -d {3}", Port, Login, Password, _root)) { RedirectStandardError = true });
            // Reading stderr asynchronously keeps the redirected pipe drained, so the server does
            // not stall on a full buffer.
            _process.BeginErrorReadLine();
            // Tries to connect every 100 ms. After 100 failed tries the filter is false and the
            // SocketException propagates, after about ten seconds.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", int.Parse(Port)))
                    {
                        return;
                    }
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Port { get; private set; }

        public void Dispose()
        {
            // Kills the whole process tree and waits for it to exit before deleting the server's
            // folder.
            _process.Kill(true);
            _process.WaitForExit();
            Directory.Delete(_root, true);
        }
    }
}
