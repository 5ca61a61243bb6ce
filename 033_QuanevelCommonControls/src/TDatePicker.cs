/*
 * A DatePicker subclass that restyles its drop-down calendar with a style from a merged resource
 * dictionary and wires that style's Today and OK buttons. Today selects the current date, and OK
 * closes the drop-down.
 */
using System; 
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// DatePicker扩展，增加今天按钮功能。
    /// </summary>
    public class TDatePicker : DatePicker
    {
        static TDatePicker()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TDatePicker),
                  new FrameworkPropertyMetadata(typeof(TDatePicker)));
        }

        public TDatePicker()
        {

        }

        #region 私有变量定义

        private Popup popup;
        private Button goToTodayButton;
        private Button goOkButton;
        #endregion

        #region 重写OnApplyTemplate
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // 获得自定义的Calendar控件的外观模板样式
            ResourceDictionary buttonResourceDict = new ResourceDictionary();
            // An assembly-relative pack URI. Each application of the template merges another
            // instance of this dictionary into the control's resources.
            buttonResourceDict.Source = new Uri("/Quanevel.Common.Controls;Component/DatePicker/Calendars.xaml", UriKind.RelativeOrAbsolute);
            this.Resources.MergedDictionaries.Add(buttonResourceDict);

            popup = this.GetTemplateChild("PART_Popup") as Popup;

            // FindResource throws when the key is missing, so this null check only guards against
            // a resource that is not a Style.
            Style tStyle = this.FindResource("CalendarStyle1") as Style;
            if (tStyle != null)
            {
                // The popup's child is assumed to be a Calendar. ApplyTemplate forces its template
                // now, so FindName can locate the buttons before the drop-down has ever opened.
                Calendar c = popup.Child as Calendar;
                c.Style = tStyle;
                c.ApplyTemplate();
                //添加按钮事件
                goToTodayButton = c.Template.FindName("PART_Today", c) as Button;
                goOkButton = c.Template.FindName("PART_OK", c) as Button;
                if (goToTodayButton != null)
                {
                    goToTodayButton.Click -= new RoutedEventHandler(goToTodayButton_Click);
                    goToTodayButton.Click += new RoutedEventHandler(goToTodayButton_Click);
                }
                if (goOkButton != null)
                {
                    goOkButton.Click -= new RoutedEventHandler(goOkButton_Click);
                    goOkButton.Click += new RoutedEventHandler(goOkButton_Click);
                }
            }
        }

        void goOkButton_Click(object sender, RoutedEventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        void goToTodayButton_Click(object sender, RoutedEventArgs e)
        {
            // Selects today without closing the drop-down; closing is left to the OK button.
            this.SelectedDate = DateTime.Now.Date;
        }

        #endregion
    }
}
