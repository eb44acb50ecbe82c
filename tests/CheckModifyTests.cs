/*
 * Checks CheckModify.CheckIsModify against network settings, and PluginDALNOMEXUnity.GetData
 * against a JSON file placed next to its assembly.
 */
using System.IO;
using Truck.Model.Configuration;
using Xunit;

namespace Truck.Unity.Configuration.Lib.Tests
{
    public class CheckModifyTests
    {
        [Fact]
        public void ChangedNicOrEthernetSettingsAreModified()
        {
            var device = new CommonData();
            var nic = new NicModel { Name = "eth0", IpAddress = "10.1.1.1", SubnetMask = "255.0.0.0" };
            var ethernet = new EthernetModel { IpAddress = "10.1.1.1", Gateway = "10.1.1.254" };

            // This NIC differs from nic only in its address (.2 against .1), so it counts as
            // modified.
            Assert.True(CheckModify.CheckIsModify(new NicModel { Name = "eth0", IpAddress = "10.1.1.2", SubnetMask = "255.0.0.0" }, nic, null, device));
            Assert.True(CheckModify.CheckIsModify(new EthernetModel { IpAddress = "10.1.1.1", Gateway = "10.1.1.1" }, nic, ethernet, device));
            // All four NIC fields match, and the Ethernet settings are not compared here.
            Assert.False(CheckModify.CheckIsModify(new NicModel { Name = "eth0", IpAddress = "10.1.1.1", SubnetMask = "255.0.0.0" }, nic, ethernet, device));
            // With no old Ethernet settings given, a DHCP model is expected to count as
            // unmodified.
            Assert.False(CheckModify.CheckIsModify(new EthernetModel { IsDhcp = true }, nic, null, device));
        }

        [Fact]
        public void DalnomexSettingsAreReadBesideTheLibrary()
        {
            var folder = Path.GetDirectoryName(typeof(PluginDALNOMEXUnity).Assembly.Location);
            // The file name is the product type followed by _DALNOMEXConfig.json.
            File.WriteAllText(Path.Combine(folder, "DemoCam_DALNOMEXConfig.json"), "{ \"IpAddress\": \"10.1.1.5\", \"SubnetMask\": \"255.0.0.0\", \"Gateway\": \"10.1.1.254\" }");

            var data = PluginDALNOMEXUnity.instance.GetData("DemoCam");
            Assert.Equal("10.1.1.5", data.IpAddress);
            Assert.Equal("10.1.1.254", data.Gateway);
            // A type with no file gives null, and the log is expected to name the file that was
            // looked for.
            Assert.Null(PluginDALNOMEXUnity.instance.GetData("Nothing"));
            Assert.Contains("Nothing_DALNOMEXConfig.json", File.ReadAllText(LogUnity.LogFile));
        }
    }
}
