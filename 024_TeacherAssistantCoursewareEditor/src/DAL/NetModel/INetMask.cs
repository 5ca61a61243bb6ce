using System;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// Progress overlay shown during network calls; each OpenMask should be matched by a CloseMask.
    /// </summary>
    public interface INetMask
    {
        /// <summary>
        /// 打开进度
        /// </summary>
        /// <param name="msg">打开提示的消息。</param>
        void OpenMask(string msg=null);

        /// <summary>
        /// 关闭进度
        /// </summary>
        void CloseMask();

        /// <summary>
        /// 发送消息
        /// </summary>
        void SendMessage(string msg,Exception ex);
    }
}
