/*
 * Holds a logged-in teacher's identity and session data as plain auto-properties: ids, the session
 * id, two platform codes, the login and display names, the LoginMode and the teacher's class list.
 * It has no logic or checks, so each value is whatever the caller assigned, or null or the default
 * until then.
 */
using System.Collections.Generic;

namespace IntelligetClass.Model
{
    public class TeacherLoginInfo
    {
        
        /// <summary>
        /// 老师的登录账号Id
        /// </summary>
        public string TeacherId
        {
            get;
            set;
        }
        /// <summary>
        /// 老师登录的Session Id
        /// </summary>
        public string SessionId
        {
            get;
            set;
        }
        /// <summary>
        /// 老师所属的第三方平台
        /// </summary>
        public string PlatformCode
        {
            get;
            set;
        }

        /// <summary>
        /// 老师登录所使用的平台
        /// </summary>
        public string LoginPlantFormCode
        {
            get;
            set;
        }
        /// <summary>
        /// 老师的登录名
        /// </summary>
        public string TeacherLoginName
        {
            get;
            set;
        }

        /// <summary>
        /// 老师的姓名
        /// </summary>
        public string TeacherName
        {
            get;
            set;
        }

        public LoginMode LoginMode
        {
            get;
            set;
        }
        /// <summary>
        /// The class never creates this list, so readers must allow for null.
        /// </summary>
        public List<TeacherAssistant.Models.Class> ClassList
        {
            get;
            set;
        }
    }
}
