/*
 * Capacity bar that sizes and colours a fill from two numeric strings, used and total capacity.
 * IsFull reports whether usage is above 90 percent. The bar is recomputed when the control loads
 * and whenever either string property changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.YunPanControl
{
    public partial class YunPanControl : UserControl
    {
        public YunPanControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(YunPanControl_Loaded);
        }

        void YunPanControl_Loaded(object sender, RoutedEventArgs e)
        {
            reSetUI();
        }
        private void reSetUI()
        {
            SolidColorBrush fullBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
            // TryFindResource yields null if "Color3" is missing. In that case the brushes from
            // the previous update are kept, red included.
            SolidColorBrush normalBrush = Application.Current.TryFindResource("Color3") as SolidColorBrush;
            double usedSpace = 0.0;
            double allSpace = 0.0;
            // Uses & rather than && so both strings are always parsed. If either parse fails,
            // nothing on the bar changes.
            if (double.TryParse(this.UsedCapacity, out usedSpace) & double.TryParse(this.AllCapacity, out allSpace))
            {
                // The full bar is 166 pixels, so 50 used of 200 gives 41.5. A total of zero gives
                // width 0, and usage above the total makes the bar wider than 166.
                bd.Width = allSpace != 0 ? 166 * usedSpace / allSpace : 0;//图形标识总共占166像素
                // 190 of 200 exceeds 180 and turns red, while 180 of 200 does not. With a total of
                // 0, any positive usage counts as full.
                if (usedSpace > allSpace * 0.9)//用红色标识
                {
                    bd.Background = fullBrush;
                    bd1.BorderBrush = fullBrush;
                    IsFull = true;
                }
                else
                {
                    if (normalBrush != null)
                    {
                        bd.Background = normalBrush;
                        bd1.BorderBrush = normalBrush;
                    }

                    IsFull = false;
                }
            }
        }

        #region 依赖属性
        public static readonly DependencyProperty UsedCapacityProperty = DependencyProperty.Register("UsedCapacity", typeof(string), typeof(YunPanControl),
         new PropertyMetadata("", new PropertyChangedCallback(UsedCapacityChangedCallBack)));

        public string UsedCapacity
        {
            get { return (string)GetValue(UsedCapacityProperty); }
            set { SetValue(UsedCapacityProperty, value); }
        }

        private static void UsedCapacityChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as YunPanControl;
            item.reSetUI();
        }

        public static readonly DependencyProperty AllCapacityProperty = DependencyProperty.Register("AllCapacity", typeof(string), typeof(YunPanControl),
          new PropertyMetadata("", new PropertyChangedCallback(AllCapacityChangedCallback)));

        public string AllCapacity
        {
            get { return (string)GetValue(AllCapacityProperty); }
            set { SetValue(AllCapacityProperty, value); }
        }

        private static void AllCapacityChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as YunPanControl;
            item.reSetUI();
        }

        public static readonly DependencyProperty IsFullProperty = DependencyProperty.Register("IsFull", typeof(bool), typeof(YunPanControl),
          new PropertyMetadata(false));

        public bool IsFull
        {
            get { return (bool)GetValue(IsFullProperty); }
            set { SetValue(IsFullProperty, value); }
        }
        #endregion
    }
}
