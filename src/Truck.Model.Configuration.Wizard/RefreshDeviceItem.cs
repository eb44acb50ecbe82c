/*
 * Pairs a device GUID with the action to call with that device's data when it is refreshed.
 */
using System;

namespace Truck.Model.Configuration.Wizard
{
    public class RefreshDeviceItem
    {
        public string DeviceId { get; set; }

        public Action<CommonData> RefreshAction { get; set; }
    }
}
