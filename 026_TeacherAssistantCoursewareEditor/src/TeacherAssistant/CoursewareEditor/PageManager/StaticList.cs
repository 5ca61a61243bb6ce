using System.Collections.Generic;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.Themes;

namespace TeacherAssistant.CoursewareEditor.PageManager
{
    /// <summary>
    /// 课件中所有组件的静态数据：引用的文件、每页的文件、PPT、背景图片、主题模板和显示模式切换的元素
    /// </summary>
    public class StaticList
    {
        /// <summary>
        /// 元素（来源路径与控件）到资源文件名
        /// </summary>
        public Dictionary<KeyValuePair<string, UserControl>, string> FileList = new Dictionary<KeyValuePair<string, UserControl>, string>();

        /// <summary>
        /// 课件包中已有的文件
        /// </summary>
        public List<string> ExistFileList = new List<string>();

        /// <summary>
        /// 每页引用的文件
        /// </summary>
        public Dictionary<CoursePage, List<string>> ExistFilesInPage = new Dictionary<CoursePage, List<string>>();

        /// <summary>
        /// ExistFileList 是否已从课件清单读出
        /// </summary>
        public bool IsExistFileRecorded;

        public List<string> ExistPPTList = new List<string>();

        public List<IShowHideControl> PPTList = new List<IShowHideControl>();

        /// <summary>
        /// 背景图片来源路径到资源中副本的路径
        /// </summary>
        public Dictionary<string, string> BackgroundImages = new Dictionary<string, string>();

        /// <summary>
        /// 试题资源来源路径到资源中的相对路径
        /// </summary>
        public Dictionary<string, string> TestQuestionsResource = new Dictionary<string, string>();

        /// <summary>
        /// 主题目录名到该主题各版式的模板
        /// </summary>
        public Dictionary<string, Dictionary<string, List<ThemePlateModel>>> ThemeTemplateValue = new Dictionary<string, Dictionary<string, List<ThemePlateModel>>>();

        public List<IChangeShowModel> ShowModelData = new List<IChangeShowModel>();

        public void ClearStaticList()
        {
            FileList.Clear();
            ExistFileList.Clear();
            ExistFilesInPage.Clear();
            IsExistFileRecorded = false;
            ExistPPTList.Clear();
            PPTList.Clear();
            BackgroundImages.Clear();
            TestQuestionsResource.Clear();
            ThemeTemplateValue.Clear();
            ShowModelData.Clear();
        }
    }
}
