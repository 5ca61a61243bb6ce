/*
 * A Grid-based marking shape whose rotation is driven by the Angle dependency property. Its change
 * callback writes the new value into the RotateTransform at index 2 of the "TFGroup" group taken
 * from resources in the constructor. IsSelected is a separate notifying flag. The control serves
 * as its own DataContext, so markup bindings read these properties directly.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// ShapeErro.xaml 的交互逻辑
    /// </summary>
    public partial class ShapeErro : Grid, IShape, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the transform group whose third child is driven by Angle; it is assigned only in
        /// the constructor.
        /// </summary>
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

        public static readonly DependencyProperty AngleProperty
            = DependencyProperty.Register("Angle", typeof(double), typeof(ShapeErro),
                    new PropertyMetadata(0.0, new PropertyChangedCallback(AngelChangedCallBack)));

        public double Angle
        {
            get
            {
                return (double)GetValue(AngleProperty);
            }
            set
            {
                // The sequence is compare, then store in the dependency property (which fires the
                // rotation callback), then notify.
                if (Angle == value) return;
                SetValue(AngleProperty, value);
                NotifyPropChanged(nameof(Angle));
            }
        }
        private static void AngelChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            _ = (((d as ShapeErro).TF.Children[2] as RotateTransform).Angle) = (double)e.NewValue;
        }

        #region 是否选中
        private bool _isSelected;
        /// <summary>
        /// A plain field-backed flag; it does not touch the transform and only notifies listeners.
        /// </summary>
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

        public ShapeErro()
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
