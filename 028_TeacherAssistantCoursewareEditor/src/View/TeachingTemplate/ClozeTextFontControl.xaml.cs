/*
 * Hosts three TeachingTemplateTextFontControl editors for cloze text and trims each one down. The
 * constructor builds the XAML tree and collapses four parts of every child through HideControl. It
 * then gives each child its own new TeachingTemplateMultipleFontViewModel. The TextFontControl1 to
 * TextFontControl3 properties hand the children to outside code.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;

using TeacherAssistant.CoursewareEditor.Core;

using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate
{
    /// <summary>
    /// ClozeTextFontControl.xaml 的交互逻辑
    /// </summary>
    public partial class ClozeTextFontControl : UserControl
    {
        #region 构造函数
        public ClozeTextFontControl()
        {
            InitializeComponent();

            // HideControl uses the children's named elements, so it can only run after
            // InitializeComponent has created fontControl1 to fontControl3.
            HideControl(fontControl1);
            HideControl(fontControl2);
            HideControl(fontControl3);

            // Each child's own constructor already set a view model built with a reference to that
            // child. These parameterless instances replace it, one separate instance per child.
            fontControl1.DataContext = new TeachingTemplateMultipleFontViewModel();
            fontControl2.DataContext = new TeachingTemplateMultipleFontViewModel();
            fontControl3.DataContext = new TeachingTemplateMultipleFontViewModel();
        }

        private void HideControl(TeachingTemplateTextFontControl fontControl)
        {
            // Collapsed, unlike Hidden, also frees the layout space. Any part not listed here
            // keeps the visibility the XAML gives it.
            fontControl.row2.Visibility = System.Windows.Visibility.Collapsed;
            fontControl.row3.Visibility = System.Windows.Visibility.Collapsed;
            fontControl.borderAlignment.Visibility = System.Windows.Visibility.Collapsed;
            fontControl.row5.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region 属性

        public TeachingTemplateTextFontControl TextFontControl1
        {
            get
            {
                return fontControl1;
            }
        }

        public TeachingTemplateTextFontControl TextFontControl2
        {
            get
            {
                return fontControl2;
            }
        }

        public TeachingTemplateTextFontControl TextFontControl3
        {
            get
            {
                return fontControl3;
            }
        }
        #endregion
    }
}
