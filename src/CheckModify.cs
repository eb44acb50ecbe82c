/*
 * Reports whether a network configuration object differs from its earlier snapshot. The new object
 * is tried as a NicModel and as an EthernetModel, and only the old model of the matching type is
 * compared through that type's IsChanged; DataInfo is not read.
 */
using Lib.AppLog;
using System;
using Truck.Model.Configuration;
using Truck.Model.Configuration.Wizard;
using Truck.Unity.Configuration.Data;

namespace Truck.Unity.Configuration.Lib
{
    /// <summary>
    /// 对象改变处理类型
    /// </summary>
    public class CheckModify:MarshalByRefObject
    {
        public static bool CheckIsModify(object newObject,NicModel OldNicModel ,EthernetModel OldEthernetModel, CommonData DataInfo)
        {
            NicModel nic = newObject as NicModel;
            EthernetModel eth = newObject as EthernetModel;
            if ((nic != null && OldNicModel != null && NicModel.IsChanged(OldNicModel, nic))
                || (eth != null && OldEthernetModel != null && EthernetModel.IsChanged(OldEthernetModel, eth)))
            {
                return true;
            }

           
                // An unknown object type, or a missing old model, counts as unchanged.
                return false;
        }
    }
}
