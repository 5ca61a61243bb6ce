/*
 * Property panel for combined elements. The constructor builds the XAML tree and sets a new
 * CombinationDataModel as the DataContext. ShowElementVisibility passes its value on to the rotate
 * section of the embedded TextArrangeControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.Combination
{
    /// <summary>
    /// CombinationControl.xaml 的交互逻辑
    /// </summary>
    public partial class CombinationControl : UserControl
    {
        #region 属性
        private Visibility showElementVisibility;
        public Visibility ShowElementVisibility
        {
            get
            {
                return showElementVisibility;
            }
            set
            {
                // The getter reads only this cached field, not the child, so it reports Visible
                // until the property is first set.
                showElementVisibility = value;
                TextArrangeControl.RoateVisiable = value;
            }
        }
        #endregion

        #region 构造函数
        public CombinationControl()
        {
            InitializeComponent();
            this.DataContext = new Model.Combination.CombinationDataModel();
        }
        #endregion
    }
}
