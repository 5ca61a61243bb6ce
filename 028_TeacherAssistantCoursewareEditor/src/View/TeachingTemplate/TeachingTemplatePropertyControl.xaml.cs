/*
 * Property panel for teaching templates. Both constructors end in the one that takes a Courseware.
 * That constructor builds the XAML tree and binds the embedded TeachingTemplateFontControl to a
 * new TeachingTemplateFontViewModel.
 */
using System.Windows;
using System.Windows.Controls;

using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;

using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate
{
    /// <summary>
    /// TeachingTemplatePropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachingTemplatePropertyControl : UserControl
    {
        #region 构造函数

        /// <summary>
        /// XAML needs this parameterless constructor to create the control. It chains to the other
        /// constructor with a null Courseware.
        /// </summary>
        public TeachingTemplatePropertyControl()
            : this(null)
        {
           
        }

        public TeachingTemplatePropertyControl(Courseware course)
        {
            InitializeComponent();
            #region 绑定设置界面

            // Only this child gets the view model directly. The UserControl's own DataContext is
            // not set here, so its other children inherit whatever the ancestors supply.
            TeachingTemplateFontControl.DataContext = new TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate.TeachingTemplateFontViewModel();
            #endregion

            
        }


        #endregion

        #region 点击 Tabitem
        private void TabItem_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            
        }
        #endregion
    }
}
