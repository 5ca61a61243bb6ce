/*
 * Parses the platform-info reply. Each platform element under result/list becomes a Platform with
 * its id and name attributes, added to UserPlatformes. The same reply carries the update time of
 * the administrative-region data, which is written to the app-wide
 * CoursewareEditorApp.PrivinceUpdatetime.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    /// <summary>
    /// 获取用户平台信息，行政区域信息
    /// </summary>
    public class GetPublishingList : ModelBase
    {
        public GetPublishingList()
        {
            NameSpace = "netbk/getPlatformInfo";
        }

        /// <summary>
        /// Init appends to this collection without clearing it first.
        /// </summary>
        private ObservableCollection<Platform> _UserPlatformes = new ObservableCollection<Platform>();
        public ObservableCollection<Platform> UserPlatformes
        {
            get { return _UserPlatformes; }
            set { _UserPlatformes = value; }
        }

        public override void Init(string result)
        {
            var doc = XDocument.Parse(result);
            var root = doc.Element("result");
            // With no top-level result element nothing is read, and neither the platforms nor the
            // update time change.
            if (null != root)
            {
                var platformlist = root.Element("list");

                if (null != platformlist)
                {
                    var platform = platformlist.Descendants(XName.Get("platform"));
                    if (null != platform)
                    {
                        foreach (var pl in platform)
                        {
                            Platform freeGrade = new Platform();
                            freeGrade.PlatformID = GetAttributeValue(pl, "id");
                            freeGrade.PlatformName = GetAttributeValue(pl, "name");
                            UserPlatformes.Add(freeGrade);
                        }
                    }
                }

                //行政区域更新时间缓存
                {
                    // This block runs whenever result exists, even when list is absent.
                    var privince = root.Element("privincecityareaorg");
                    CoursewareEditorApp.PrivinceUpdatetime = GetAttributeDateTimeValue(privince, "updatetime");
                }

            }
        }
    }
}
