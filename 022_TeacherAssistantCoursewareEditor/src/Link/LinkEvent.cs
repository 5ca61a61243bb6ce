/*
 * Gives a static hook for switching the playing page: ChangePage passes a page guid to every
 * handler added through ChangePageByGuid, whose accessors only add handlers to or remove them from
 * the private delegate.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Link
{
    public class LinkEvent
    {
        private static Action<string> changePageByGuid;
        /// <summary>
        /// 切换当前播放页页事件（通知播放器）
        /// </summary>
        public static event Action<string> ChangePageByGuid
        {
            add
            {
                changePageByGuid += value;
            }

            remove
            {
                changePageByGuid -= value;
            }
        }

        /// <summary>
        /// 触发切换当前播放页页事件
        /// </summary>
        /// <param name="guid"></param>
        public static void ChangePage(string guid)
        {
            // With no subscribers the call does nothing.
            if (changePageByGuid != null)
            {
                changePageByGuid(guid);
            }
        }
    }
}
