/*
 * A Grid-based marking shape that can be rotated and selected. Setting Angle stores the dependency
 * property value. Its change callback copies that value into the RotateTransform at index 2 of the
 * "TFGroup" transform group fetched in the constructor. The setter then raises PropertyChanged.
 * The control is its own DataContext, so its markup binds directly to Angle and IsSelected.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// ShapeCircle.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeCircle : Grid, IShape, INotifyPropertyChanged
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
        /// The default is 0.0, and WPF runs the callback only when the value actually changes, so
        /// the initial default never reaches the transform.
        /// </summary>
        public static readonly DependencyProperty AngleProperty
           = DependencyProperty.Register("Angle", typeof(double), typeof(ShapeCircle),
                    new PropertyMetadata(0.0, new PropertyChangedCallback(AngelChangedCallBack)));
        /// <summary>
        /// Writes through this CLR setter raise PropertyChanged, but bindings or direct SetValue
        /// calls bypass it and only run the callback.
        /// </summary>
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
        /// <summary>
        /// For example, setting Angle to 45 makes the third transform in TF rotate 45 degrees.
        /// </summary>
        private static void AngelChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (((d as ShapeCircle).TF.Children[2] as RotateTransform).Angle) = (double)e.NewValue;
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
        public ShapeCircle()
        {
            InitializeComponent();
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
