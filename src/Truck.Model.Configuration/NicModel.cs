/*
 * Describes a network card and a device's IP settings. Each type has a static IsChanged that
 * compares an old and a new value field by field and reports true on the first difference.
 */
namespace Truck.Model.Configuration
{
    /// <summary>
    /// 网卡
    /// </summary>
    public class NicModel
    {
        public string Name { get; set; }

        public string MacAddress { get; set; }

        public string IpAddress { get; set; }

        public string SubnetMask { get; set; }

        public static bool IsChanged(NicModel oldModel, NicModel newModel)
        {
            // Both arguments must be non-null. Fields are compared as exact strings, so null and
            // empty count as different, and so does a difference in letter case.
            return oldModel.Name != newModel.Name || oldModel.MacAddress != newModel.MacAddress
                || oldModel.IpAddress != newModel.IpAddress || oldModel.SubnetMask != newModel.SubnetMask;
        }
    }

    /// <summary>
    /// 设备的IP设置
    /// </summary>
    public class EthernetModel
    {
        public bool IsDhcp { get; set; }

        public string IpAddress { get; set; }

        public string SubnetMask { get; set; }

        public string Gateway { get; set; }

        public string Dns { get; set; }

        public static bool IsChanged(EthernetModel oldModel, EthernetModel newModel)
        {
            // IsDhcp is compared as well, so switching DHCP on with the same addresses still
            // counts as a change.
            return oldModel.IsDhcp != newModel.IsDhcp || oldModel.IpAddress != newModel.IpAddress
                || oldModel.SubnetMask != newModel.SubnetMask || oldModel.Gateway != newModel.Gateway || oldModel.Dns != newModel.Dns;
        }
    }
}
