/*
 * A user control driven by its Nums property. Zero or a negative value collapses the whole
 * control. A positive count shows it with one of two children: max for 1000 and above, min below
 * that.
 */
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib.ScreeningStarsControl
{
    /// <summary>
    /// NumControl.xaml 的交互逻辑
    /// </summary>
    public partial class NumControl : UserControl
    {
        public NumControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a default of 0, no callback runs until another value is set, so the control keeps
        /// its XAML visibility until then.
        /// </summary>
        public static readonly DependencyProperty NumsProperty =
            DependencyProperty.Register("Nums", typeof(int), typeof(NumControl), new PropertyMetadata(0, NumsChangedCallBack));


        public int Nums
        {
            get { return (int)GetValue(NumsProperty); }
            set { SetValue(NumsProperty, value); }
        }

        private static void NumsChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as NumControl;
            if (uc.Nums <= 0)
            {
                uc.Visibility = Visibility.Collapsed;
            }
            else
            {
                uc.Visibility = Visibility.Visible;
                // For example, Nums = 999 shows min and Nums = 1000 shows max.
                if (uc.Nums >= 1000)
                {
                    uc.max.Visibility = Visibility.Visible;
                    uc.min.Visibility = Visibility.Collapsed;
                }
                else
                {
                    uc.max.Visibility = Visibility.Collapsed;
                    uc.min.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
