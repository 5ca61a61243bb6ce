/*
 * Extension methods on Exception that interpret the outcome of a network call. One decides success
 * from the exception and the response code, optionally showing an error dialog; the other
 * classifies a failure as a server or network error.
 */
using System;
using System.Net.Sockets;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.View;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public static class XmlModelExceptionHelper
    {
        /// <summary>
        /// With showDialg false, success needs no exception and a code that is empty or "000000".
        /// With it true, a null code counts as failure and shows msg, and an exception shows the
        /// connection failure dialog instead.
        /// </summary>
        public static bool CheckExption(this Exception ex, string code = null, string msg = null, bool showDialg = true)
        {
            if (!showDialg)
            {
                return ex == null && (string.IsNullOrEmpty(code) || code == "000000");
            }
            if (ex != null)
            {
                DialogShow.Show("系统异常提示", "服务器连接失败");
            }
            else if (code != "000000")
            {
                DialogShow.Show("系统异常提示", msg);
            }
            else
            {
                return true;
            }
            return false;
        }

        public static NetServiceEnum NetServiceType(this Exception ex)
        {
            if (ex != null)
            {
                // Only a socket inner exception is classified, with IsNetWorking.IsConectNet
                // separating a server error from a lost network; any other case returns Normal.
                if (ex.InnerException is SocketException)
                {
                    if (IsNetWorking.IsConectNet)
                    {
                        return NetServiceEnum.ServerError;
                    }
                    else
                    {
                        return NetServiceEnum.NetError;
                    }
                }
            }
            return NetServiceEnum.Normal;
        }
    }
}
