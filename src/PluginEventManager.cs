/*
 * Keeps one PluginEvent per plugin GUID, so repeated loads of the same plugin reuse the same relay
 * and its subscriptions.
 */
using System;
using Lib.Base;
using System.Linq;
using Truck.Model.Configuration;

namespace Truck.Unity.Configuration.Lib
{
    public class PluginEventManager : MarshalByRefObject
    {
       public static PluginEventManager instance = new PluginEventManager();

       public SyncListTruck<PluginEvent> PluginEventList = new SyncListTruck<PluginEvent>();

       public SyncListTruck<CommonData> CommonDataList = new SyncListTruck<CommonData>();

        public PluginEvent CreateOrGetEvent(CommonData dataInfo, string pluginGUID)
        {
            // Lookup and insert run under a lock on the list, so two threads cannot create two
            // relays for one GUID.
            lock (PluginEventList)
            {
                var result = PluginEventList.FirstOrDefault(x => x.PluginGUID == pluginGUID);
                if (result != null)
                {
                    // An existing relay is returned as is, even when dataInfo differs from the one
                    // it was created with.
                    return result;
                }
                else
                {
                    PluginEvent pluginEvent = new PluginEvent(dataInfo, pluginGUID);
                    PluginEventList.Add(pluginEvent);
                    return pluginEvent;
                }
            }
        }
    }
}
