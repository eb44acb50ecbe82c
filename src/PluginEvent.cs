/*
 * Relays a plugin's ConfigurationChanged notification into the modified-device cache and on to
 * DeviceChanged subscribers, one instance per plugin GUID as handed out by PluginEventManager. The
 * incoming event's sender carries the modified flag as a boxed bool.
 */
using System;
using Truck.Model.Configuration;
using Truck.Unity.Configuration.Data;

namespace Truck.Unity.Configuration.Lib
{
  public  class PluginEvent : MarshalByRefObject
    {
       
      public string PluginGUID { get; set; }

      // 可选原因==>此处通知界面 CommonData 对象改变
      private EventHandler<ModifyEventArgs> _realHandler;
      public event EventHandler<ModifyEventArgs> DeviceChanged
      {
          // Combines into a local copy and publishes it with CompareExchange, retrying if another
          // thread changed the delegate in between, so concurrent adds and removes are not lost.
          add
          {
              EventHandler<ModifyEventArgs> oldHandler;
              EventHandler<ModifyEventArgs> newHandler;
              EventHandler<ModifyEventArgs> currentHandler = _realHandler;//万一在异步情况下 可能会有其他代码块删除该事件处理 故 赋值为当前绑定的事件
              do
              {
                  oldHandler = currentHandler;//保存原有绑定的事件处理
                  newHandler = (EventHandler<ModifyEventArgs>)Delegate.Combine(oldHandler, value);//生成新的绑定处理事件
                  currentHandler = System.Threading.Interlocked.CompareExchange(ref _realHandler, newHandler, oldHandler);//通过原子操作完成赋值
              } while (currentHandler != oldHandler);// 如果当前保存的绑定了的事件处理和原有的许绑定事件处理一样 则不会进行处理  否则为该事件添加新的委托处理程序（委托处理程序包括原有的和新添加的）
          }
          // Same retry loop as add, using Delegate.Remove.
          remove
          {
              EventHandler<ModifyEventArgs> oldHandler;
              EventHandler<ModifyEventArgs> newHandler;
              EventHandler<ModifyEventArgs> currentHandler = _realHandler;
              do
              {
                  oldHandler = currentHandler;
                  newHandler = (EventHandler<ModifyEventArgs>)Delegate.Remove(oldHandler, value);
                  currentHandler = System.Threading.Interlocked.CompareExchange(ref _realHandler, newHandler, oldHandler);
              } while (currentHandler != oldHandler);
          }
      }

      public PluginEvent(CommonData dataInfo, string pluginguid)
      {
          this.DataInfo = dataInfo;
          this.PluginGUID = pluginguid;
      }
      public CommonData DataInfo { get; set; }
        public bool IsPluginModify { get; set; }

  
        public void RemotePlugin_ConfigurationChanged(object sender, EventArgs e)
      {
          if (sender!=null)
          {
              // The sender must be a boxed bool; any other non-null sender throws an
              // InvalidCastException here.
              IsPluginModify = (bool)sender;
              // A true flag with device data adds the device to the modify cache; a false flag, or
              // missing device data, asks the cache to remove it.
              if (this.DataInfo != null&&IsPluginModify)
                  DataCache.Instance.AddModifyCacheData(new DataModify(true, false, false, this.DataInfo));
              else
                  DataCache.Instance.RemoveModifyDevice(new DataModify(false, true, true, this.DataInfo));  

              // Subscribers get this instance as sender and only the modified flag, not the old or
              // new objects.
              if (_realHandler != null)
              {
                  _realHandler(this, new ModifyEventArgs(IsPluginModify));
              }
          }
      }
    }
}
