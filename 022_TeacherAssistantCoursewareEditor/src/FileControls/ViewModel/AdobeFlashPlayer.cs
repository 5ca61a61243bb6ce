/*
 * Subclasses the Flash ActiveX host control so that right mouse presses are swallowed before the
 * base window procedure sees them, and any exception the base raises while handling a message is
 * logged rather than propagated.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;

namespace TeacherAssistant.CoursewareEditor.BasicElements.FileControls.ViewModel
{
    public class AdobeFlashPlayer:AxShockwaveFlashObjects.AxShockwaveFlash
    {
        //防止右键出现右键菜单
        const int WM_RBUTTONDOWN = 0x204;

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                if (m.Msg == WM_RBUTTONDOWN)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                TeacherAssistant.CoursewareEditor.CommonUtils.Logger.Log.Info("flash加载失败:" + ex.Message);
            }
        }
    }
}
