/*
 * Property panel for file elements. The constructor only builds the XAML tree, and
 * ShowElementVisibility passes a visibility value down to RoateVisiable on the embedded
 * TextArrangeControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Runtime;

using System.Security;


/***************************************** SDK Reference **********************************************/
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.Interface;
/********************************************************************************************************/
using TeacherAssistant.CoursewareEditor.Model;
using System.Resources;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;


namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl
{
    // FilePropertyControl.xaml 的交互逻辑
    public partial class FilePropertyControl : UserControl
    {
        #region 属性
        /// <summary>
        /// The backing field defaults to Visibility.Visible, the enum's zero value, so the getter
        /// returns Visible before any assignment.
        /// </summary>
        private Visibility showElementVisibility;
        public Visibility ShowElementVisibility
        {
            get
            {
                return showElementVisibility;
            }
            set
            {
                // The value is cached first and then pushed to the child. The getter never reads
                // the child back, so a change made on TextArrangeControl directly does not show
                // here.
                showElementVisibility = value;
                this.TextArrangeControl.RoateVisiable = value;
            }
        }
        #endregion

        #region 图形的颜色
        /// <summary>
        /// 边框色
        /// </summary>
        private Color mBordercolor = Color.FromRgb(0, 0, 0);
        #endregion

        #region "构造函数"
        public FilePropertyControl()
        {
            // This must run before ShowElementVisibility is set, because the setter dereferences
            // the TextArrangeControl that the XAML creates.
            InitializeComponent();
        }
        #endregion
    }
}
