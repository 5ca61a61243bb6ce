/*
 * Font-settings panel whose DataContext is a TeachingTemplateMultipleFontViewModel built with a
 * reference back to the panel. VM reads and replaces that DataContext. IntergerUpdown exposes the
 * named numeric spinner to outside code.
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
    /// TeachingTemplateTextFontControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingTemplateTextFontControl : UserControl
    {
        #region 属性

        public TeachingTemplateMultipleFontViewModel VM
        {
            get
            {
                // When DataContext is null or holds another type, as gives null instead of
                // throwing.
                return this.DataContext as TeachingTemplateMultipleFontViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public IntegerUpDownControl IntergerUpdown
        {
            get
            {
                return intergerUpdown;
            }
        }

        #endregion


        #region 构造函数
        public TeachingTemplateTextFontControl()
        {
            InitializeComponent();
            // The view model receives this panel after InitializeComponent has created the named
            // elements. Code that later swaps the DataContext, as ClozeTextFontControl does, drops
            // this instance.
            this.DataContext = new TeachingTemplateMultipleFontViewModel(this);
        }
        #endregion
    }
}
