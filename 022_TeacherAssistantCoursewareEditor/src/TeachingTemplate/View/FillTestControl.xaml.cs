/*
 * Hosts the view for one cloze-test item, plus a ScrollViewer subclass that lets other code pass
 * mouse-wheel events on to the base handler. Setting IsSelected through its property recolours the
 * FillTestControlViewModel border and background. The tooltip is suppressed when there is no
 * choice text to show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    public class MyScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Makes the protected OnMouseWheel callable from outside, so a wheel event caught
        /// elsewhere can scroll this viewer.
        /// </summary>
        public void MyMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

        }
    }
    /// <summary>
    /// 完形填空模板组件界面
    /// </summary>
    public partial class FillTestControl : UserControl
    {

        #region 属性
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), 
                typeof(FillTestControl), new FrameworkPropertyMetadata(false));
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            // This wrapper runs only when code assigns IsSelected directly; WPF bindings and
            // SetValue calls skip it, so in those cases the view model colours stay as they were.
            set
            {
                SetValue(IsSelectedProperty, value);
                if (this.DataContext is FillTestControlViewModel)
                {
                    FillTestControlViewModel item = (FillTestControlViewModel)this.DataContext;
                    // Reads the value just stored by SetValue, so the colours follow the new
                    // selection state.
                    if (IsSelected)
                    {
                        item.SelectBorderColor = System.Windows.Media.Colors.DarkGray;
                        item.SelectBackColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(173, 214, 255));

                    }
                    else
                    {
                        item.SelectBorderColor = System.Windows.Media.Colors.Transparent;
                        item.SelectBackColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
                    }
                }
            }
        }

        /// <summary>
        /// 当前控件资源Id
        /// </summary>
        public static readonly DependencyProperty ClozeTestIdProperty =
            DependencyProperty.Register("ClozeControlId", typeof(string), typeof(FillTestControl));
        /// <summary>
        /// The property is registered under the name "ClozeControlId", so XAML and bindings must
        /// use that name rather than the field's name.
        /// </summary>
        public string ClozeControlId
        {
            get { return (string)GetValue(ClozeTestIdProperty); }
            set { SetValue(ClozeTestIdProperty, value); }
        }
        #endregion 属性
        #region 构造函数
        public FillTestControl()
        {
            InitializeComponent();
        }

        public FillTestControl(FillTestControlViewModel fillVm)
        {
            // Assigned before InitializeComponent, so the XAML bindings resolve against this view
            // model while the markup loads.
            this.DataContext = fillVm;    
            InitializeComponent();
        }
        #endregion

        private void UserControl_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            FillTestControlViewModel item = this.DataContext as FillTestControlViewModel;
            // Marking the event handled cancels the tooltip, so no empty popup appears.
            if (string.IsNullOrEmpty(item.ChoiceTextToolTip))
                e.Handled = true;
        }
    }
}
