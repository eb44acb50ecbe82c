/*
 * Carries the outcome of a modification check for DeviceChanged notifications: a modified flag
 * plus an optional old and new object. It does not derive from EventArgs, and each constructor
 * fills a longer prefix of the three properties.
 */
using System;

namespace Truck.Unity.Configuration.Lib
{
    public class ModifyEventArgs
    {
        public bool IsModify { get; set; }

        public object OldObject { get; set; }

        public object NewObject { get; set; }


        /// <summary>
        /// 提供 Empty 值，代替事件没有事件数据的情况。
        /// </summary>
        public static readonly EventArgs Empty = new EventArgs();
        /// <summary>
        /// 初始化 Truck.Unity.Configuration.Lib.ModifyEventArgs 类的新实例。
        /// </summary>
        public ModifyEventArgs() { }
        /// <summary>
        /// Properties not passed stay null.
        /// </summary>
        public ModifyEventArgs(bool isModify) {
            IsModify = isModify;
        }

        public ModifyEventArgs(bool isModify, object oldObject)
        {
            IsModify = isModify;
            OldObject = oldObject;
        }

        public ModifyEventArgs(bool isModify,object oldObject,object newObject)
        {
            IsModify = isModify;
            OldObject = oldObject;
            NewObject = newObject;
        }
    }
}
