/*
 * Base for UHF module objects. It holds the reader, module type, protocol and timeout given at
 * construction. It raises tag-read, access-result, inventory-done, progress and action-state
 * notifications through protected Trigger helpers that derived modules call. Derived classes must
 * implement PumpEvent, which takes a sub-command number and a payload object.
 */
using System;
using evroBex.Params;
using evroBex.Protocol;
using evroBex.Reader;
using evroBex.UHF.Params;

namespace evroBex.UHF.Module
{
    /// <summary>
    /// UHF模块对象
    /// </summary>
    public abstract class BaseModuleUHF
    {
        /// <summary>
        /// Starting value of Timeout in both constructors; Timeout stays settable afterwards.
        /// </summary>
        protected const int DEFAULT_TIMEOUT = 3000;
        protected IReader _reader;

        /// <summary>
        /// 当读取标签时触发事件
        /// </summary>
        public EventHandler<TagReadEventArgs> TagReadEvent;

        /// <summary>
        /// 在操作完成后触发事件
        /// </summary>
        public EventHandler<AccessResultEventArgs> AccessResultEvent;

        /// <summary>
        /// 标签读取成功时触发事件
        /// </summary>
        public EventHandler<InventoryDoneEventArgs> InventoryDoneEvent;

        /// <summary>
        /// These handlers are public delegate fields, not events, so outside code may subscribe
        /// with +=, but an assignment with = drops every earlier subscriber.
        /// </summary>
        public EventHandler<double> ProgressRateEvent;
        /// <summary>
        /// Internal, so only code inside this assembly can subscribe to action-state changes.
        /// </summary>
        internal EventHandler<ActionState> ActionStateEvent;

        public abstract void PumpEvent(int subCmd, object data);

        /// <summary>
        /// UHF模块类型
        /// </summary>
        public ModuleUHFType ModuleUHFType { get; private set; }
        
        /// <summary>
        /// 模块UHF协议
        /// </summary>
        public IProtocol Protocol { get; private set; }
        
        /// <summary>
        /// 获取或设置在中止尝试之前等待的超时时间
        /// </summary>
        public int Timeout { get; set; }
        
        /// <summary>
        /// 调试标志
        /// </summary>
        protected String TAG = "BaseModuleUHF";

        /// <summary>
        /// 基类构造函数
        /// </summary>
        /// <param name="reader">读卡器接口</param>
        /// <param name="moduleUHFType">uhf模块类型</param>
        /// <param name="protocol">协议接口</param>
        public BaseModuleUHF(IReader reader, ModuleUHFType moduleUHFType, IProtocol protocol)
        {
            _reader = reader;
            ModuleUHFType = moduleUHFType;
            Protocol = protocol;
            Timeout = DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// 基类重载构造函数
        /// </summary>
        /// <param name="reader">读卡器接口</param>
        /// <param name="moduleUHFType">uhf模块类型</param>
        public BaseModuleUHF(IReader reader, ModuleUHFType moduleUHFType)
        {
            // This overload leaves Protocol null.
            _reader = reader;
            ModuleUHFType = moduleUHFType;
            Timeout = DEFAULT_TIMEOUT;
        }

        protected void TriggerTagReadEvent(TagReadEventArgs args)
        {
            // The null-conditional call reads the delegate once. With no subscribers nothing is
            // raised and no exception is thrown.
            TagReadEvent?.Invoke(this, args);
        }

        protected void TriggerAccessResultEvent(AccessResultEventArgs args)
        {
            AccessResultEvent?.Invoke(this, args);
        }

        protected void TriggerInventoryDoneEvent(InventoryDoneEventArgs args)
        {
            InventoryDoneEvent?.Invoke(this, args);
        }

        protected void TriggerProgressRateEvent(double args)
        {
            // Progress and action-state notifications pass null as the sender, unlike the three
            // helpers above, which pass this module.
            ProgressRateEvent?.Invoke(null, args);
        }

        protected void TriggerActionStateEvent(ActionState args)
        {
            ActionStateEvent?.Invoke(null, args);
        }
    }
}
