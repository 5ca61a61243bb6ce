/*
 * Code-behind for a fill-in blank control. It exposes selection, an id and a position as
 * dependency properties. When selection is set through the CLR property, it pushes highlight
 * colours into its ObjectiveFillTestControlViewModel. The same DataContext decides whether the
 * tooltip may open.
 */
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// ObjectiveFillTestControl.xaml 的交互逻辑
    /// </summary>
    public partial class ObjectiveFillTestControl
    {
        #region - Fields ----------------------

        /// <summary>
        /// Defaults to false, and the highlight colours are written only when the IsSelected setter
        /// runs, not by this default.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ObjectiveFillTestControl),
                                        new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Registered under the name ClozeControlId, matching the CLR wrapper rather than the field
        /// name, so XAML bindings must use ClozeControlId.
        /// </summary>
        public static readonly DependencyProperty ClozeTestIdProperty =
            DependencyProperty.Register("ClozeControlId", typeof(string), typeof(ObjectiveFillTestControl));

        public static readonly DependencyProperty FillControlPointProperty =
            DependencyProperty.Register("FillControlPoint", typeof(Point), typeof(ObjectiveFillTestControl),
                                        new FrameworkPropertyMetadata(new Point(0, 0)));

        #endregion

        #region - Construction ----------------------

        public ObjectiveFillTestControl()
            : base()
        {
            InitializeComponent();
        }

        public ObjectiveFillTestControl(ObjectiveFillTestControlViewModel fillVm)
        {
            // DataContext is assigned before InitializeComponent so the XAML bindings find the
            // view model as soon as they are created.
            DataContext = fillVm;
            InitializeComponent();
        }

        #endregion

        #region Properties

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                // Only calls through this setter update the colours; a binding or SetValue on
                // IsSelectedProperty changes the value without running the code below.
                SetValue(IsSelectedProperty, value);

                // A DataContext of any other type, or none, leaves the colours untouched.
                var vm = DataContext as ObjectiveFillTestControlViewModel;
                if (vm != null)
                {
                    // A blank in the Answer state never shows the selection highlight, even while
                    // selected.
                    if (IsSelected && vm.FillControlState != TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum.TeachingTemplateEnum.GalleryState.Answer)
                    {
                        vm.SelectBorderColor = Colors.DarkGray;
                        vm.SelectBackColor = new SolidColorBrush(Color.FromRgb(173, 214, 255));
                    }
                    else
                    {
                        vm.SelectBorderColor = Colors.Transparent;
                        vm.SelectBackColor = new SolidColorBrush(Colors.White);
                    }
                }
            }
        }

        public string ClozeControlId
        {
            get { return (string)GetValue(ClozeTestIdProperty); }
            set { SetValue(ClozeTestIdProperty, value); }
        }

        public Point FillControlPoint
        {
            get { return (Point)GetValue(FillControlPointProperty); }
            set { SetValue(FillControlPointProperty, value); }
        }

        #endregion

        #region Methods

        private void UserControl_ToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e)
        {
            var vm = DataContext as ObjectiveFillTestControlViewModel;
            // Marking the event handled stops the tooltip from opening, so nothing pops up without
            // a view model or ChoiceTextToolTip text.
            if (vm == null || string.IsNullOrEmpty(vm.ChoiceTextToolTip))
            {
                e.Handled = true;
            }
        }

        #endregion
    }
}
