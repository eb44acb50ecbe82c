/*
 * Runs plug-in downloads against a local FTP server that holds a DemoCam_1.0 folder. Each test
 * first clears the download records and the local plug-in folder, because both outlive a test.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Truck.Unity.Configuration.Lib.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// This is both the folder's FTP path and the key its download states are recorded under.
        /// </summary>
        private const string FtpFolder = "/" + TestSupport.PluginTypeId;
        private static readonly string PluginFile = Path.Combine(TestSupport.PluginFolder, TestSupport.PluginTypeId + ".dll");

        private static void ClearDownloads()
        {
            TruckFtpClient.Instance.DownloadStates.Clear();
            if (Directory.Exists(TestSupport.PluginFolder))
                Directory.Delete(TestSupport.PluginFolder, true);
        }

        [Fact]
        public void DownloadsThePluginFolderOnce()
        {
            using (var server = new FtpServer())
            {
                ClearDownloads();
                LoadPluginUnity.Instance.DownloadPluginFolder(FtpFolder, TestSupport.PluginTypeId, "127.0.0.1", server.Port, FtpServer.Login, FtpServer.Password);

                Assert.True(File.Exists(PluginFile));
                Assert.True(File.Exists(Path.ChangeExtension(PluginFile, ".xml")));
                var states = TruckFtpClient.Instance.DownloadStates[FtpFolder];
                // Two completed entries, one for each of the .dll and .xml files the server folder
                // holds.
                Assert.Equal(2, states.Count(item => item.eStatus == FileDownloadStatus.Completed));

                File.Delete(PluginFile);
                // The completed records for this folder are expected to stop a second download,
                // even though the local .dll is gone.
                LoadPluginUnity.Instance.DownloadPluginFolder(FtpFolder, TestSupport.PluginTypeId, "127.0.0.1", server.Port, FtpServer.Login, FtpServer.Password);
                Assert.False(File.Exists(PluginFile));
            }
        }

        [Fact]
        public void AFailedDownloadIsRetriedAndMissingFtpInformationDownloadsNothing()
        {
            using (var server = new FtpServer())
            {
                ClearDownloads();
                // An empty login is expected to be rejected before any FTP request, so no state
                // list is created and an error is logged.
                LoadPluginUnity.Instance.DownloadPluginFolder(FtpFolder, TestSupport.PluginTypeId, "127.0.0.1", server.Port, "", FtpServer.Password);
                Assert.False(TruckFtpClient.Instance.DownloadStates.ContainsKey(FtpFolder));
                Assert.Contains("ftp information error", File.ReadAllText(LogUnity.LogFile));

                // A wrong password makes the listing fail, which records the single Failed entry
                // for the folder.
                LoadPluginUnity.Instance.DownloadPluginFolder(FtpFolder, TestSupport.PluginTypeId, "127.0.0.1", server.Port, FtpServer.Login, "wrong");
                Assert.Contains(TruckFtpClient.Instance.DownloadStates[FtpFolder], item => item.eStatus == FileDownloadStatus.Failed);
                Assert.False(File.Exists(PluginFile));

                // A retry with the right credentials must fetch the file and leave no Failed
                // entries, so earlier failures must not block it.
                LoadPluginUnity.Instance.DownloadPluginFolder(FtpFolder, TestSupport.PluginTypeId, "127.0.0.1", server.Port, FtpServer.Login, FtpServer.Password);
                Assert.True(File.Exists(PluginFile));
                Assert.DoesNotContain(TruckFtpClient.Instance.DownloadStates[FtpFolder], item => item.eStatus == FileDownloadStatus.Failed);
            }
        }

        [Fact]
        public void LoadPluginDownloadsThePluginFromTheDevice()
        {
            using (var server = new FtpServer())
            {
                ClearDownloads();
                var device = TestSupport.Device("ftp", "127.0.0.1", "DemoCam");
                // Points the device's FTP details at the local server, so loading is expected to
                // fetch the plug-in from the device first.
                device.DeviceFtpInfo = new Model.Configuration.FtpInfo { IPAddress = "127.0.0.1", FtpPort = server.Port, FtpLogin = FtpServer.Login, FtpPassword = FtpServer.Password };

                Assert.NotNull(Assert.Single(TestSupport.Load(device)));
                Assert.True(File.Exists(PluginFile));
            }
        }
    }
}
