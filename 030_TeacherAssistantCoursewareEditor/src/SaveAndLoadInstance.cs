using System.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.SaveAndLoad
{
    /// <summary>
    /// 编辑器共用的一对保存、加载对象。
    /// </summary>
    public class SaveAndLoadInstance
    {
        private static SaveAndLoadInstance _instance;

        /// <summary>
        /// 播放时只显示、不响应点击的元素类型（带链接的除外）。
        /// </summary>
        private static readonly DesignerItemType[] _staticTypes = new DesignerItemType[]
        {
            DesignerItemType.Image, DesignerItemType.Shape, DesignerItemType.Line, DesignerItemType.TextEditor,
            DesignerItemType.Text, DesignerItemType.PlateImage, DesignerItemType.StringNone
        };

        public CoursewareSave CoursewareSaveInstance { get; private set; }

        public CoursewareLoad CoursewareLoadInstance { get; private set; }

        /// <summary>
        /// 取共用实例。isUpdateCourse 为 true（或实例还没有课件）时把它指向 course。
        /// </summary>
        public static SaveAndLoadInstance GetInstance(Courseware course, bool isUpdateCourse = true)
        {
            if (_instance == null)
            {
                _instance = new SaveAndLoadInstance()
                {
                    CoursewareSaveInstance = new CoursewareSave(),
                    CoursewareLoadInstance = new CoursewareLoad()
                };
            }
            if (isUpdateCourse || _instance.CoursewareSaveInstance.Course == null)
            {
                _instance.CoursewareSaveInstance.Course = course;
                _instance.CoursewareLoadInstance.Course = course;
            }
            return _instance;
        }

        public static void CleanInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// 播放时元素能否被点击：带链接的、或互动类（媒体、题目、模板等）可以。
        /// </summary>
        public static bool CanClick(DesignerItem item)
        {
            if (!string.IsNullOrEmpty(item.Link))
            {
                return true;
            }
            return !_staticTypes.Contains(item.ChildTypeExtend);
        }
    }
}
