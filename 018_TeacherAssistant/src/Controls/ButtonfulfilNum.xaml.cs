/*
 * A button that shows a completed count and a total count in two text blocks from its markup, each
 * driven by an int dependency property whose change callback writes the new value as text. The
 * button starts disabled and is enabled only while the completed count is above zero, so the
 * completed count decides whether it can be clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    public partial class ButtonfulfilNum : TButton
    {
        #region 属性
        //已完成数量
        public int CompeletNum
        {
            get { return (int)GetValue(CompeletNumProperty); }
            set { SetValue(CompeletNumProperty, value); }
        }
        public static readonly DependencyProperty CompeletNumProperty = DependencyProperty.Register("CompeletNum", typeof(int), typeof(ButtonfulfilNum), new PropertyMetadata(OnCompeletNumPropertyChanged));


        private static void OnCompeletNumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonfulfilNum me = d as ButtonfulfilNum;
            if (me != null)
            {
                var newValue = (int)e.NewValue;
                // Any count of zero or less disables the button. For example, setting 3 enables it
                // and a later 0 disables it again.
                if (newValue > 0)
                {
                    me.IsEnabled = true;
                }
                else
                {
                    me.IsEnabled = false;
                }
                // The text is refreshed whichever branch runs, so a negative count is still
                // displayed.
                me.tbkCompeletNum.Text = newValue.ToString();
            }
        }

        //总的数量
        public int TotalNum
        {
            get { return (int)GetValue(TotalNumProperty); }
            set { SetValue(TotalNumProperty, value); }
        }
        public static readonly DependencyProperty TotalNumProperty = DependencyProperty.Register("TotalNum", typeof(int), typeof(ButtonfulfilNum), new PropertyMetadata(OnTotalNumPropertyChanged));

        /// <summary>
        /// This only mirrors the total into its text block and leaves IsEnabled alone, so the total
        /// never affects whether the button can be clicked.
        /// </summary>
        private static void OnTotalNumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonfulfilNum me = d as ButtonfulfilNum;
            if (me != null)
            {
                var newValue = (int)e.NewValue;
                me.tbkTotalNum.Text = newValue.ToString();
            }
        }
        #endregion

        public ButtonfulfilNum()
        {
            InitializeComponent();
            // The change callback does not run while CompeletNum keeps its default of 0, so
            // without this line the button would start enabled.
            this.IsEnabled = false;
        }

    }
}
