/*
 * Records one change to a device: whether it was modified, restored or removed, and the device
 * data. DataCache uses that data's DeviceGuid to keep one record per device.
 */
using Truck.Model.Configuration;

namespace Truck.Unity.Configuration.Data
{
    /// <summary>
    /// 设备的修改记录
    /// </summary>
    public class DataModify
    {
        public DataModify(bool isModify, bool isRestore, bool isRemove, CommonData dataInfo)
        {
            IsModify = isModify;
            IsRestore = isRestore;
            IsRemove = isRemove;
            DataInfo = dataInfo;
        }

        public bool IsModify { get; set; }

        public bool IsRestore { get; set; }

        public bool IsRemove { get; set; }

        public CommonData DataInfo { get; set; }
    }
}
