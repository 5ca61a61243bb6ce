/*
 * A Grid-based marking shape that rotates and can be marked as selected. The constructor loads its
 * markup, fetches the "TFGroup" TransformGroup and sets itself as DataContext. Assigning Angle
 * updates the dependency property. Its callback then sets the RotateTransform at index 2 of that
 * group, and finally PropertyChanged is raised for bound views.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// ShapeHalfCorrect.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeHalfCorrect : Grid, IShape, INotifyPropertyChanged
    {
        private TransformGroup _tF;
        /// <summary>
        /// 图片变换
        /// </summary>
        private TransformGroup TF
        {
            get { return _tF; }
            set
            {
                if (Equals (_tF, value)) return;
                _tF = value;
                NotifyPropChanged(nameof(TF));
            }
        }

        /// <summary>
        /// Registered with a default of 0.0, so changing Angle from 0 to 90 runs the callback once
        /// and turns the RotateTransform to 90 degrees.
        /// </summary>
        public static readonly DependencyProperty AngleProperty
            = DependencyProperty.Register("Angle", typeof(double), typeof(ShapeHalfCorrect),
                    new PropertyMetadata(0.0, new PropertyChangedCallback(AngelChangedCallBack)));
        public double Angle
        {
            get
            {
                return (double)GetValue(AngleProperty);
            }
            set
            {
                if (Angle == value) return;
                SetValue(AngleProperty, value);
                NotifyPropChanged(nameof(Angle));
            }
        }
        private static void AngelChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The assignment writes the new value into the transform, and the cast expects index 2
            // of the group to hold a RotateTransform.
            _ = (((d as ShapeHalfCorrect).TF.Children[2] as RotateTransform).Angle) = (double)e.NewValue;
        }

        #region 是否选中
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                NotifyPropChanged("IsSelected");
            }
        }
        #endregion
        public ShapeHalfCorrect()
        {
            InitializeComponent();
            TF = this.FindResource("TFGroup") as TransformGroup;
            // Using itself as DataContext lets bindings in the markup resolve to IsSelected and
            // Angle on this control.
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
