/*
 * Keeps two process-wide lists: every device the program holds, and the change records of modified
 * devices. Change records are keyed by device GUID: adding skips a GUID that is already present,
 * and removing drops every record with that GUID.
 */
using System.Linq;
using Truck.Model.Configuration;

namespace Truck.Unity.Configuration.Data
{
    public class DataCache
    {
        public static DataCache Instance = new DataCache();
        private readonly SyncListTruck<CommonData> _allCacheData = new SyncListTruck<CommonData>();

        /// <summary>
        /// 已修改的设备
        /// </summary>
        public SyncListTruck<DataModify> ModifyCacheData = new SyncListTruck<DataModify>();

        /// <summary>
        /// 程序持有的所有设备
        /// </summary>
        public SyncListTruck<CommonData> GetSelectAllCacheData()
        {
            return _allCacheData;
        }

        /// <summary>
        /// 记录修改的设备，每台设备只记录一次
        /// </summary>
        public void AddModifyCacheData(DataModify data)
        {
            // Locking the list object makes the Any check and the Add one step for callers of this
            // method. SyncListTruck's own lock is on its inner list, which is a different object.
            lock (ModifyCacheData)
            {
                // A second record for the same GUID is ignored, even if its flags differ, and the
                // first record stays.
                if (!ModifyCacheData.Any(item => item.DataInfo.DeviceGuid == data.DataInfo.DeviceGuid))
                    ModifyCacheData.Add(data);
            }
        }

        public void RemoveModifyDevice(DataModify data)
        {
            ModifyCacheData.RemoveAll(item => item.DataInfo.DeviceGuid == data.DataInfo.DeviceGuid);
        }
    }
}
