/*
 * Describes a client build with a version string, section, subject and theme. FullVersion combines
 * them into a key of the form subject code, section number and version joined by underscores. The
 * code for each supported subject is fixed by the switch, and any other subject makes the property
 * throw.
 */
using System;
namespace TeacherAssistant.CoursewareEditor
{
    public struct VersionEntity
    {
        //版本号
        public string Version;
        /// <summary>
        /// Section enters FullVersion by its integer value, so changing an enum member's value
        /// changes the string that is produced.
        /// </summary>
        public ClientSection Section;
        public ClientSubject Subject;
        public string Theme;

        #region [完整版本号(含课程专用标记)]
        public string FullVersion
        {
            get
            {
                string subject = "";
                // Nine subjects have codes; every other ClientSubject value, including the
                // default, reaches the throwing branch.
                switch (Subject)
                {
                    case ClientSubject.Chinese:
                        {
                            subject = "chn";
                            break;
                        }
                    case ClientSubject.English:
                        {
                            subject = "en";
                            break;
                        }
                    case ClientSubject.Math:
                        {
                            subject = "math";
                            break;
                        }
                    case ClientSubject.Physics:
                        {
                            subject = "phy";
                            break;
                        }
                    case ClientSubject.Chemistry:
                        {
                            subject = "che";
                            break;
                        }
                    case ClientSubject.Biology:
                        {
                            subject = "bio";
                            break;
                        }
                    case ClientSubject.Geo:
                        {
                            subject = "geo";
                            break;
                        }
                    case ClientSubject.His:
                        {
                            subject = "his";
                            break;
                        }
                    case ClientSubject.Pol:
                        {
                            subject = "pol";
                            break;
                        }
                    default:
                        {
                            throw new Exception("当前客户端学科不正确！");
                        }
                }
                // For example, Subject Math, a Section whose value is 2, and Version "1.0" give
                // "math_2_1.0"; a null Version becomes an empty segment.
                return string.Format("{0}_{1}_{2}", subject, (int)Section, Version);
            }


        }
        #endregion
    }
}
