/*
 * Holds the process-wide list of refresh actions, one per device GUID. Program and LoadPluginTests
 * add to it and expect an action to run once its device's plug-in has loaded.
 */
using System.Collections.Generic;
using Truck.Model.Configuration.Wizard;

namespace Truck.Unity
{
    public class RefreshUnity
    {
        public static RefreshUnity Instance = new RefreshUnity();

        /// <summary>
        /// 向导中按设备注册的刷新动作
        /// </summary>
        public List<RefreshDeviceItem> RefreshOneDevicesInWizard = new List<RefreshDeviceItem>();
    }
}
