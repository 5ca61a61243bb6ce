/*
 * Font-settings panel bound to a TeachingTemplateFontViewModel2 that the constructor creates. VM
 * wraps the DataContext, and IntergerUpdown exposes the named numeric spinner. Setting TxtBox
 * stores a KnowledgeTreeLeafContentViewModel and copies it into the view model's textBox.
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
    /// TeachingTemplateTextFontControl2.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingTemplateTextFontControl2 : UserControl
    {
        public TeachingTemplateFontViewModel2 VM
        {
            get
            {
                // Returns null instead of throwing when DataContext holds another type.
                return this.DataContext as TeachingTemplateFontViewModel2;
            }
            set
            {
                this.DataContext = value;
            }
        }


        #region 属性

        

        public IntegerUpDownControl IntergerUpdown
        {
            get
            {
                return intergerUpdown;
            }
        }


        public KnowledgeTreeLeafContentViewModel TxtBox
        {
            get
            {
                // Returns the cached field, not the view model's value, so a later change to
                // VM.textBox does not show here.
                return _txtBox;
            }
            set
            {
                _txtBox = value;
                // This setter needs DataContext to still be a TeachingTemplateFontViewModel2. If
                // VM was set to null or DataContext holds another type, the cast gives null and
                // the next line throws NullReferenceException.
                TeachingTemplateFontViewModel2 VM = this.DataContext as TeachingTemplateFontViewModel2;
                VM.textBox = _txtBox;
            }
        }

        private KnowledgeTreeLeafContentViewModel _txtBox;
        #endregion


        #region 构造函数
        public TeachingTemplateTextFontControl2()
        {
            InitializeComponent();
            // Each panel instance gets its own view model, created after InitializeComponent.
            TeachingTemplateFontViewModel2 vm = new TeachingTemplateFontViewModel2();
            this.DataContext = vm;
        }
        #endregion
    }
}
