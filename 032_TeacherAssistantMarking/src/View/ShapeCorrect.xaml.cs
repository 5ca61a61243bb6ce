/*
 * A Grid-based marking shape with a rotation angle and a selection flag, both reported through
 * PropertyChanged. The constructor loads the markup, takes the "TFGroup" TransformGroup from
 * resources, and makes the control its own DataContext. A change to Angle goes from the setter
 * into the dependency property, whose callback rotates the RotateTransform at index 2 of that
 * group.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// ShapeCorrect.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeCorrect : Grid, IShape, INotifyPropertyChanged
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
        /// The callback is static, so it reaches this instance's transform through the
        /// DependencyObject argument.
        /// </summary>
        public static readonly DependencyProperty AngleProperty
            = DependencyProperty.Register("Angle", typeof(double), typeof(ShapeCorrect),
                    new PropertyMetadata(0.0, new PropertyChangedCallback(AngelChangedCallBack)));
        public double Angle
        {
            get
            {
                return (double)GetValue(AngleProperty);
            }
            set
            {
                // Equal values return early, so repeating the same angle raises no
                // PropertyChanged.
                if (Angle == value) return;
                SetValue(AngleProperty, value);
                NotifyPropChanged(nameof(Angle));
            }
        }
        private static void AngelChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            _ = (((d as ShapeCorrect).TF.Children[2] as RotateTransform).Angle) = (double)e.NewValue;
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
        public ShapeCorrect()
        {
            InitializeComponent();
            // InitializeComponent runs first so that resources declared in the markup are loaded
            // before this lookup.
            TF = this.FindResource("TFGroup") as TransformGroup;
            this.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
