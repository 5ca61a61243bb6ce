/*
 * Holds a static plugin host that can be assigned only once.
 */
using System;
using Quanevel.Common.Events;
using Quanevel.Common.Data.Interface;

namespace TeacherAssistant.Plugins
{
    public sealed class PluginContext
    {
        static Interface.IPluginHost _Current;
        /// <summary>
        /// 当前插件装人机
        /// </summary>
        public static Interface.IPluginHost Current
        {
            get { return _Current; }
            set 
            {
                // A second assignment throws once a non-null host is stored; assigning null while
                // it is unset leaves it settable.
                if (_Current != null)
                    throw new InvalidOperationException("无法重复设置插件上下文");
                _Current = value; 
            }
        }
    }
}
