/*
 * Holds process-wide static paths for courseware storage and derives folder paths from them.
 * SetRootPath picks a base by mode and stores it in the shared RootPath field: the per-user
 * preparation folder, TEMP plus EduRootGuid, or a fixed TEMP working copy. The parameterless
 * Get*Path methods read RootPath, so SetRootPath must run before them, and several of them create
 * their folder on demand. The *ByCourseId methods ignore RootPath and build from
 * PreparationRootPath or UserAccount, so they return preparation paths whatever mode is active.
 */
using System;
using System.IO;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// 课件储存的根路径类型
    /// </summary>
    public class RootPathType
    {
        /// <summary>
        /// Chooses which base SetRootPath uses. SetRootPath takes its mode from its argument, not
        /// from the static PathType field, which defaults to PreparationPath.
        /// </summary>
        public enum PathType
        {
            /// <summary>
            /// 备课路径
            /// </summary>
            PreparationPath,
            /// <summary>
            /// 教学路径
            /// </summary>
            TeachingPath,
            /// <summary>
            /// EXE和播放器播放路径使用
            /// </summary>
            CoursewarePath
        }
    }
    /// <summary>
    /// 课件储存的根路径
    /// </summary>
    public class RootPathConfig
    {
        #region 参数

        /// <summary>
        /// 用户账号
        /// </summary>
        private static string _UserAccount = "";
        /// <summary>
        /// Read by PreparationRootPath and by the relative *ByCourseId paths. Changing it does not
        /// update RootPath until SetRootPath runs again.
        /// </summary>
        public static string UserAccount
        {
            get { return _UserAccount; }
            set { _UserAccount = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        private static string _UserID = "";
        public static string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        /// <summary>
        /// 编辑器根路径
        /// </summary>
        public static string EditorRootPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 储存的根路径类型
        /// </summary>
        public static RootPathType.PathType PathType = RootPathType.PathType.PreparationPath;

        /// <summary>
        /// Base folder for preparation courseware: the application base directory plus
        /// CoursewareEditor\Courseware. It can be reassigned, and PreparationRootPath reads it on
        /// every access.
        /// </summary>
        private static string _preparationBasePath = AppDomain.CurrentDomain.BaseDirectory + @"CoursewareEditor\Courseware";
        public static string PreparationBasePath
        {
            get { return _preparationBasePath; }
            set { _preparationBasePath = value; }
        }

        /// <summary>
        /// 备课根路径
        /// </summary>
        public static string PreparationRootPath
        {
            // Recomputed on each read. For example, base D:\App\CoursewareEditor\Courseware with
            // account t01 gives D:\App\CoursewareEditor\Courseware\t01, and the default empty
            // account leaves a trailing backslash.
            get { return PreparationBasePath + @"\" + UserAccount; }
        }

        /// <summary>
        /// 教学根路径（当前使用的课件习题）
        /// </summary>
        public static string EduRootGuid = "";
        /// <summary>
        /// Read once from the TEMP environment variable at type initialization. If TEMP is unset
        /// this is null, and string concatenation in SetRootPath treats it as empty, so the path
        /// starts with a backslash.
        /// </summary>
        public static readonly string EduRootPath = System.Environment.GetEnvironmentVariable("TEMP");

        /// <summary>
        /// 课件根目录
        /// </summary>
        public static string ExeRootPath = System.Environment.GetEnvironmentVariable("TEMP") + @"\Courseware\WorkingCopy";

        /// <summary>
        /// 文件根路径
        /// </summary>
        public static string RootPath = PreparationRootPath;

        #endregion

        #region 方法

        /// <summary>
        /// Overwrites the shared RootPath and returns it. With PreparationPath, id c42 and account
        /// t01, the result is the preparation root plus \t01\c42. TeachingPath and CoursewarePath
        /// ignore the id. Until this runs, RootPath keeps the value captured at type
        /// initialization, when UserAccount was still empty.
        /// </summary>
        public static string SetRootPath(RootPathType.PathType pathType, string coursewareid)
        {
            switch (pathType)
            {
                case RootPathType.PathType.PreparationPath:
                    RootPath = PreparationRootPath + @"\" + GetWorkingCopy(coursewareid);
                    break;
                case RootPathType.PathType.TeachingPath:
                    // EduRootGuid must be set first. With its default empty value the result is
                    // the TEMP folder followed by a bare backslash.
                    RootPath = EduRootPath + @"\" + GetWorkingCopy(EduRootGuid);
                    break;
                case RootPathType.PathType.CoursewarePath:
                    RootPath = ExeRootPath; ;
                    break;
                default:
                    // Values outside the three named ones fall back to the preparation layout.
                    RootPath = PreparationRootPath + @"\" + GetWorkingCopy(coursewareid);
                    break;
            }

            return RootPath;
        }

        /// <summary>
        /// 获取课件唯一标识
        /// </summary>
        public static string GetWorkingCopy(string coursewareid)
        {
            // Identity mapping: a courseware's folder name is its id unchanged.
            return coursewareid;
        }

        /// <summary>
        /// 储存课件主XML文件路径
        /// </summary>
        public static string GetMainXmlPath(string coursewareid)
        {
            // Built from the current RootPath, so it follows whichever mode SetRootPath chose
            // last.
            return RootPath + @"\imsmanifest.xml.manifest";
        }

        /// <summary>
        /// 储存课件页面路径
        /// </summary>
        public static string GetPagePath()
        {
            return RootPath + @"\Pages";
        }

        /// <summary>
        /// 储存课件页面路径
        /// </summary>
        public static string GetAutoPagePath()
        {
            // Created on first request. Directory.CreateDirectory also creates any missing parent
            // folders, including RootPath itself.
            if (!System.IO.Directory.Exists(RootPath + @"\AutoPages"))
            {
                System.IO.Directory.CreateDirectory(RootPath + @"\AutoPages");
            }
            return RootPath + @"\AutoPages";
        }

        /// <summary>
        /// 储存课件资源路径
        /// </summary>
        public static string GetResourcePath()
        {
            return RootPath + @"\Resources";
        }

        /// <summary>
        /// 储存课件缩略图路径
        /// </summary>
        public static string GetThumbnailPath()
        {
            // Unlike GetPagePath and GetResourcePath, the thumbnail folders are created when
            // absent, so callers can write files straight into the returned path.
            string thumbnailsDir = RootPath + @"\Thumbnails";

            if (!System.IO.Directory.Exists(thumbnailsDir))
            {
                System.IO.Directory.CreateDirectory(thumbnailsDir);
            }
            return thumbnailsDir;
        }

        /// <summary>
        /// 储存临时缩略图路径
        /// </summary>
        public static string GetTempThumbnailPath()
        {
            // Two levels under RootPath, TempThumbnail\Thumbnails; one CreateDirectory call makes
            // both.
            string TempThumbnailsDir = RootPath + @"\TempThumbnail\" + @"Thumbnails";

            if (!System.IO.Directory.Exists(TempThumbnailsDir))
            {
                System.IO.Directory.CreateDirectory(TempThumbnailsDir);
            }
            return TempThumbnailsDir;
        }

        /// <summary>
        /// 储存备用缩略图路径
        /// </summary>
        public static string GetTempReserveThumbnailPath()
        {
            string TempReserveThumbnailDir = RootPath + @"\TempThumbnail\" + @"ReserveThumbnail";

            if (!System.IO.Directory.Exists(TempReserveThumbnailDir))
            {
                System.IO.Directory.CreateDirectory(TempReserveThumbnailDir);
            }
            return TempReserveThumbnailDir;
        }

        /// <summary>
        /// 储存备用缩略图路径
        /// </summary>
        public static string GetReserveThumbnailPath()
        {
            string thumbnailsDir = RootPath + @"\ReserveThumbnail";

            if (!System.IO.Directory.Exists(thumbnailsDir))
            {
                System.IO.Directory.CreateDirectory(thumbnailsDir);
            }
            return thumbnailsDir;
        }

        /// <summary>
        /// 上传服务器备课缩略图文件夹路径
        /// </summary>
        public static string GetThumbnailPathForUpload()
        {
            string ShowInServerdir = RootPath + @"\ShowInServerThumbnails";

            if (!System.IO.Directory.Exists(ShowInServerdir))
            {
                System.IO.Directory.CreateDirectory(ShowInServerdir);
            }
            return ShowInServerdir;
        }

        /// <summary>
        /// 上传服务器临时缩略图文件夹路径
        /// </summary>
        public static string GetTempThumbnailPathForUpload()
        {
            // Same layout as GetThumbnailPathForUpload, nested inside the TempThumbnail folder.
            string ShowInServerdir = RootPath + @"\TempThumbnail\ShowInServerThumbnails";

            if (!System.IO.Directory.Exists(ShowInServerdir))
            {
                System.IO.Directory.CreateDirectory(ShowInServerdir);
            }
            return ShowInServerdir;
        }

        /// <summary>
        /// 储存数学图片路径
        /// </summary>
        public static string GetMathPicPath()
        {
            return RootPath + @"\MathPic";
        }

        /// <summary>
        /// 储存试题路径
        /// </summary>
        public static string GetTestQuestionsPath()
        {
            // Returned with a trailing backslash so a file name can be appended directly. The
            // folder is created on demand.
            if (!Directory.Exists(RootPath + @"\Resources\TestQuestions\"))
            {
                Directory.CreateDirectory(RootPath + @"\Resources\TestQuestions\");
            }
            return RootPath + @"\Resources\TestQuestions\";
        }

        /// <summary>
        /// 储存资料路径
        /// </summary>
        public static string GetReferenceMaterialsPath()
        {
            // Also ends in a backslash but, unlike the test-question folder, it is not created
            // here.
            return RootPath + @"\Resources\ReferenceMaterials\";
        }

        /// <summary>
        /// 完整的储存课件主XML文件路径
        /// </summary>
        public static string GetFullMainXmlPathByCourseId(string coursewareid)
        {
            // Always under the preparation root, whatever the SetRootPath mode. For example,
            // account t01 and id c42 give ...\Courseware\t01\c42\imsmanifest.xml.manifest.
            return PreparationRootPath + @"\" + coursewareid + @"\imsmanifest.xml.manifest";
        }

        /// <summary>
        /// 不带根路径的课件主XML文件路径--备课使用
        /// </summary>
        public static string GetMainXmlPathByCourseId(string coursewareid)
        {
            // Relative to PreparationBasePath: account t01 and id c42 give
            // t01\c42\imsmanifest.xml.manifest.
            return UserAccount + @"\" + coursewareid + @"\imsmanifest.xml.manifest";
        }

        /// <summary>
        /// 根据id获取备课根路径
        /// </summary>
        public static string GetWorkingPathByCourseId(string coursewareid)
        {
            return PreparationRootPath + @"\" + coursewareid;
        }

        /// <summary>
        /// 根据id获取备课根路径
        /// </summary>
        public static string GetCoursewarePathByCourseId(string coursewareid)
        {
            // Returns the same folder as GetWorkingPathByCourseId.
            return PreparationRootPath + @"\" + coursewareid;
        }

        /// <summary>
        /// 根据id获取备课资源路径
        /// </summary>
        public static string GetResourcePathByCourseId(string coursewareid)
        {
            return PreparationRootPath + @"\" + coursewareid + @"\Resources";
        }

        /// <summary>
        /// 储存课件缩略图绝对路径
        /// </summary>
        public static string GetThumbnailsPathByCourseId(string coursewareid)
        {
            return PreparationRootPath + @"\" + coursewareid + @"\Thumbnails";
        }

        /// <summary>
        /// 储存课件缩略图路径（不带根路径）
        /// </summary>
        public static string GetThumbnailsSubPathByCourseId(string coursewareid)
        {
            // Relative form of GetThumbnailsPathByCourseId with a trailing backslash, for example
            // t01\c42\Thumbnails\.
            return UserAccount + @"\" + coursewareid + @"\Thumbnails" + @"\";
        }

        /// <summary>
        /// 教案缩略图存放路径
        /// </summary>
        public static string GetLessonPlanPathByCourseId(string coursewareid)
        {
            // Absolute and backslash-terminated; the folder is not created here.
            return PreparationRootPath + @"\" + coursewareid + @"\LessonPlan" + @"\";
        }

        #endregion

    }
}
