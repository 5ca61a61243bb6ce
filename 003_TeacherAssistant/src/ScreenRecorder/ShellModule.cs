/*
 * Opens at most one screen-recorder configuration window at a time and reports its result when it
 * closes. Initialization binds CreateRecorderConfigWindow to the create-recorder key. If the
 * facade supplies ApplicationClosedEvent, it also subscribes ApplicationClosed, which calls
 * StopRecord on any open window. Closing the window publishes DstFilePath under the result key and
 * clears rcw so a later request can open a new window.
 */
using System;
using System.Windows;
using TeacherAssistant.Plugins;
using TeacherAssistant.Events;
using TeacherAssistant.Plugins.Interface.Events;

namespace TeacherAssistant.ScreenRecorder
{
    public class ShellModule : TeacherAssistant.Plugins.Interface.IPluginModule
    {
        /// <summary>
        /// Null while no window is open; only CreateRecorderConfigWindow and rcw_Closed assign it.
        /// </summary>
        private PreBookRecorder.RecorderConfigWindow rcw;

        #region IPluginModule 成员

        public void Initialization(TeacherAssistant.Plugins.Interface.IPluginHost host)
        {
            PluginContext.Current.EventFacade.AddAction(EventNames.WeCourse_Func_CreateScreenRecorder, CreateRecorderConfigWindow);
            //订阅应用程序关闭事件，在关闭前停止录制
            if (PluginContext.Current.EventFacade.GetEvent<ApplicationClosedEvent>() != null)
                PluginContext.Current.EventFacade.GetEvent<ApplicationClosedEvent>().Subscribe(ApplicationClosed);
        }

        private void ApplicationClosed(object o)
        {
            //停止录制
            if (rcw != null)
                rcw.StopRecord();
        }

        #endregion

        private void CreateRecorderConfigWindow()
        {
            if (rcw == null)
            {
                rcw = new PreBookRecorder.RecorderConfigWindow(PreBookRecorder.LaunchType.招生, "");
                rcw.Closed += new EventHandler(rcw_Closed);
                rcw.Show();
            }
        }

        private void rcw_Closed(object sender, EventArgs e)
        {
            // Reads DstFilePath before the next line clears rcw; reversing the two lines would
            // throw on null.
            PluginContext.Current.EventFacade.Action(EventNames.WeCourse_Func_ScreenRecordResult, rcw.DstFilePath);
            rcw = null;
        }

        #region IPluginModule 成员

        public void Unmount(TeacherAssistant.Plugins.Interface.IPluginHost host)
        {
        }

        #endregion
    }
}
