/*
 * Static helpers shared by the editor's view models. They check the logged-in user's product
 * licence, pick courseware names that don't clash for the same grade, volume and user, rename a
 * courseware row with direct SQL, report server errors, and find the open courseware. Both
 * CheckCourseWareName overloads strip a trailing numeric "(n)" and then try "(2)", "(3)" and so on
 * until the name is free. Every courseware lookup goes through GetCourseList, which holds at most
 * the one course of CoursewareEditorApp.Editor. Several methods read static state from
 * CoursewareEditorApp (SubjectID, Section, ShowUser, Editor), so that state must be set before
 * they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeacherAssistant.CoursewareEditor.Play;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.CoursewareEditor.DAL;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;
using System.Globalization;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.View;
using Courseware = TeacherAssistant.CoursewareEditor.PageManager.Courseware;
using UserInfo = TeacherAssistant.CoursewareEditor.Model.ShowUserInfo.UserInfo;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    /// <summary>
    /// Stateless utility class: every member is static and reads only its arguments, the database
    /// or CoursewareEditorApp.
    /// </summary>
    public static class CommMethod
    {
        /// <summary>
        /// 检测当前指定的产品编号，在当前学段，学科下是否已经授权.授权是否在有效期内.如果过期，及没有授权都返回false。
        /// </summary>
        /// <param name="userLoginInfo">用户信息</param>
        /// <param name="productid">产品编号</param>
        /// <param name="nowtime">当前时间</param>
        /// <param name="grade">年级</param>
        /// <param name="volume">版本</param>
        /// <param name="outmsg">返回验证信息</param>
        public static bool CheckPower(UserInfo userLoginInfo, string productid, DateTime nowtime,string grade,string volume, ref string outmsg)
        {
            // A grant matches only when subject and section from CoursewareEditorApp and the given
            // grade and volume all agree, and the first such grant is used.
            // userLoginInfo.ProductPower is enumerated directly, so it must not be null.
            var findmodel = userLoginInfo.ProductPower.FirstOrDefault(x => x.Subject == CoursewareEditorApp.SubjectID && x.Section == CoursewareEditorApp.Section &&x.Grade==grade&&x.Volume==volume);
            if (findmodel != null)
            {
                var finduser = findmodel.ProductUsed.FirstOrDefault(x => x.Product.ID == productid);
                if (finduser != null)
                {
                    // The comparison is strict, so an EndTime exactly equal to nowtime counts as
                    // expired.
                    if (finduser.EndTime > nowtime)
                    {
                        return true;
                    }
                    else
                    {
                        outmsg = "账号授权已到期";
                    }
                }
                else
                {
                    outmsg = "账号未授权";
                }
            }
            else
            {
                 outmsg = "账号未授权";
            }
            // Every failure path reaches here after setting outmsg, while the success path returns
            // earlier and leaves outmsg unchanged.
            return false;
        }
       
        /// <summary>
        /// 为免费产品有效期与过期判断函数准备 (未登录免费产品id)
        /// </summary>
        /// <returns></returns>
        public static List<string> FreeProduct()
        {
            // Builds a fresh list on each call holding the two product ids "6" and "2", formatted
            // culture-independently.
            return  new List<string> { 6.ToString(CultureInfo.InvariantCulture), 2.ToString(CultureInfo.InvariantCulture) };
        }

        /// <summary>
        /// 使用操作日志
        /// </summary>
        /// <param name="eventid"></param>
        public static  void AddOperatorLog(string eventid)
        {
            //使用操作日志
            MessageQueueManage.MessageQueue(eventid, CoursewareEditorApp.Version, CoursewareEditorApp.ShowUser.UserID, CoursewareEditorApp.UserGUID);
        }

        /// <summary>
        /// 课件名称重复检查
        /// </summary>
        /// <param name="oldname">课件名称</param>
        /// <param name="gridid">年级</param>
        /// <param name="versionid">版本</param>
        /// <param name="exname">插入时的原有名称</param>
        /// <param name="courseid">更新时的guid</param>
        /// <returns></returns>
        public static string CheckCourseWareName(string oldname, string gridid, string versionid, string exname = "",string courseid="")
        {
            // The full name as typed is kept for the exact-match checks, while oldname may be cut
            // down to its base below.
            var courseoldName = oldname;
            //截取掉最后一个()括号，之后再做判断
            if (oldname.Length >= 3)
            {
                var headstr = 0;
                // Example: "Lesson(3)" gives '(' at 6 and ')' at 8, so "3" parses and the base
                // becomes "Lesson". "Lesson(a)" is left whole, and a name starting with '(' is
                // never stripped because the index must be above 0. Anything after the ')' is
                // dropped too, so "A(2)b" becomes "A".
                var lefttstr = oldname.LastIndexOf('(');
                var rightstr = oldname.LastIndexOf(')');
                if (lefttstr > 0 && rightstr > 0 && rightstr > lefttstr)
                {
                    var indexstr = oldname.Substring(lefttstr + 1, rightstr - lefttstr - 1);
                    if (int.TryParse(indexstr, out headstr))
                    {
                        oldname = oldname.Substring(0, lefttstr);
                    }
                }
            }
            // The entity context is created here and used for both queries below.
            var db = new CourseEntities();
             //判断同一个年级同一个版本相同标题是否存在,存在则修改
            if (!string.IsNullOrEmpty(courseid) && courseoldName.Equals(exname))
                return courseoldName;
            // A new courseware (no courseid), or a rename to a different name, keeps its exact
            // name when no record of this user with that name, grade and volume exists.
            if (string.IsNullOrEmpty(courseid) || !courseoldName.Equals(exname))//如果原有名称和新名称相同，则不需要验证
            {
                if (!db.Coursewares.Any(x => x.CoursewareName == courseoldName && x.GradeTypeValue == gridid && x.VolumeTypeValue == versionid && x.PersonID==CoursewareEditorApp.ShowUser.UserID))
                    return courseoldName;
             }
            // ToList loads every Courseware row before filtering in memory. Contains(oldname)
            // collects the base name and its numbered variants, and the record being edited is
            // left out by its guid.
            var coursename = db.Coursewares.ToList().Where(x => x.CoursewareName.Contains(oldname) && x.GradeTypeValue == gridid && x.VolumeTypeValue == versionid && x.CoursewareGuid != courseid && x.PersonID == CoursewareEditorApp.ShowUser.UserID).OrderBy(x=>x.CoursewareName);
            var listCourseName = coursename.Select(x => x.CoursewareName).ToList();
            // The edited record's current name is removed so it can't force a new suffix on
            // itself.
            if (!string.IsNullOrEmpty(courseid) && listCourseName.Contains(exname))
            {
                listCourseName.Remove(exname);
            }
            // From here on, names are built from the stripped base. If the base itself is free, it
            // is returned as is, so "Lesson(3)" comes back as "Lesson".
            courseoldName = oldname;
           
            if (listCourseName.Contains(courseoldName))
            {
                var newindex = 2;
                courseoldName = oldname + "(2)";
                // The name is limited to 60 bytes in Encoding.Default. Example: 63 bytes gives num
                // 3, and the last 3 characters of the base are cut before "(2)" is appended. Each
                // character takes at least one byte, so this brings the length down by at least 3
                // bytes.
                var length = System.Text.Encoding.Default.GetBytes(courseoldName).Length;
                if (length > 60)
                {
                    var num = (length - 60);
                    courseoldName = oldname.Substring(0, oldname.Length - num) + "(2)";
                }
                // The index rises until a candidate is missing from the list, and the same 60-byte
                // cut is applied to each candidate.
                while (listCourseName.Contains(courseoldName))
                {
                    newindex++;
                    courseoldName = oldname + "(" + newindex + ")";
                    var byteLength = System.Text.Encoding.Default.GetBytes(courseoldName).Length;
                    if (byteLength > 60)
                    {
                        var num = (byteLength - 60);
                        courseoldName = oldname.Substring(0, oldname.Length - num) + "(" + newindex + ")";
                    }
                }
            }
            return courseoldName;
        }
        /// <summary>
        /// 课件名称重复检查
        /// </summary>
        /// <param name="gridid">年级</param>
        /// <param name="versionid">版本</param>
        /// <param name="exname">插入时的原有名称</param>
        /// <param name="courseid">更新时的guid</param>
        /// <returns></returns>
        public static Dictionary<string,string> CheckCourseWareName(List<string>oldnamelist,string gridid, string versionid, string exname = "", string courseid = "")
        {
            // Batch form that maps each requested name to a free name. Unlike the single-name
            // overload, it applies no 60-byte limit.
            var dictionary = new Dictionary<string,string>();
            var db = new CourseEntities();
            // Loads every row into memory and keeps all names of this user, grade and volume,
            // except the record being updated.
            var coursename = db.Coursewares.ToList().Where(x => x.GradeTypeValue == gridid && x.VolumeTypeValue == versionid && x.CoursewareGuid != courseid && x.PersonID == CoursewareEditorApp.ShowUser.UserID);
            var listCourseName = coursename.Select(x => x.CoursewareName).ToList();
            if (!string.IsNullOrEmpty(courseid) && listCourseName.Contains(exname))
            {
                listCourseName.Remove(exname);
            }
            // Each name is stripped of a trailing numeric "(n)" the same way as in the single-name
            // overload, then numbered from (2) upward if its base is taken.
            foreach (var s in oldnamelist)//依次给oldnamelist中的名称重命名
            {
                var titleName = s;
                //截取掉最后一个()括号，之后再做判断
                if (titleName.Length >= 3)
                {
                    var headstr = 0;
                    var lefttstr = titleName.LastIndexOf('(');
                    var rightstr = titleName.LastIndexOf(')');
                    if (lefttstr > 0 && rightstr > 0 && rightstr > lefttstr)
                    {
                        var indexstr = titleName.Substring(lefttstr + 1, rightstr - lefttstr - 1);
                        if (int.TryParse(indexstr, out headstr))
                        {
                            titleName = titleName.Substring(0, lefttstr);
                        }
                    }
                }
               
                var CourseName = titleName;
               
                //如果课件名重复，就加上(2)以此类推，直至没有重复的
                if (listCourseName.Contains(CourseName))
                {
                    var newindex = 2;
                    CourseName = titleName + "(2)";
                    while (listCourseName.Contains(CourseName))
                    {
                        newindex++;
                        CourseName = titleName + "(" + newindex + ")";
                    }
                }
                //key:文件夹名称     value：重复时将名称+(2)  (3)...
                if (!dictionary.Keys.Contains(s))
                {
                    dictionary.Add(s, CourseName);
                }
                // The chosen name is added to the taken list, so later names in the same batch
                // can't receive it.
                listCourseName.Add(CourseName);
            }

            return dictionary;
        }
        /// <summary>
        /// 修改课件名称
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="coursename"></param>
        public static  bool UpdatecourseName(string courseid, string coursename)
        {
            // Returns true only when the UPDATE changes at least one row. Any exception is logged
            // and reported as false.
            try
            {
                var sqlite = new DAL.OrmSynchronize();
                // Single quotes in both values are doubled by EscapeSqlText before being placed
                // inside quoted SQL literals.
                return sqlite.ExecuteNonQuery(
                    "UPDATE Courseware set CoursewareName='" + EscapeSqlText(coursename) + "' where CoursewareID='" + EscapeSqlText(courseid) + "'") > 0;
            }
            catch (Exception ex)
            {
                CommonUtils.Logger.Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlText(string value)
        {
            // A null value stays null, and concatenating null into the SQL string gives an empty
            // literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Always shows the fixed connection-failure dialog, and logs only the exception's message,
        /// and only when one is passed.
        /// </summary>
        public static void ShowServerNotWork(Exception ex = null)
        {
            DialogShow.Show("系统提示", "与服务器连接失败，请重试或联系在线客服!",false);
            if (ex != null)
            {
                CommonUtils.Logger.Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// 根据课件ID获取已存储实例课件
        /// </summary>
        /// <param name="courseId"></param>
        /// <returns></returns>
        public static Courseware GetCourseById(string courseId)
        {
            Courseware course = null;
            // Compares the id's string form with courseId and returns null when nothing matches,
            // which includes the case of no open editor.
            List<Courseware> list = GetCourseList();
            foreach (Courseware courses in list)
            {
                if (courses.CoursewareID.ToString() == courseId)
                {
                    course = courses;
                    break;
                }
            }
            return course;
        }

        /// <summary>
        /// 根据课件路径获取已存储实例课件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static Courseware GetCourseByCoursePath(string filePath)
        {
            Courseware course = null;
            List<Courseware> list = GetCourseList();
            foreach (Courseware courses in list)
            {
                // Matches when the course id's string appears anywhere inside the path, not only
                // as a whole path segment.
                if (filePath.Contains(courses.CoursewareID.ToString()))
                {
                    course = courses;
                    break;
                }
            }
            return course;
        }

        /// <summary>
        /// 获取已存储实例课件列表
        /// </summary>
        /// <returns></returns>
        public static List<Courseware> GetCourseList()
        {
            List<Courseware> list = new List<Courseware>();
            // The list is empty when no editor is open, and otherwise holds the editor's VM.Course
            // as its only item.
            if (CoursewareEditorApp.Editor != null)
            {
                var editorWindow = CoursewareEditorApp.Editor;
                if (editorWindow != null)
                {
                    list.Add(editorWindow.VM.Course);
                }
            }
            return list;
        }

        /// <summary>
        /// 根据课件获取课件编辑容器
        /// </summary>
        /// <param name="course"></param>
        /// <returns></returns>
        public static EditorWindow GetEditorWindow(Courseware course)
        {
            // Returns the single editor in CoursewareEditorApp.Editor whatever course is passed.
            return CoursewareEditorApp.Editor;
        }

     

    }
}
