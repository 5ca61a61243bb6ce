/*
 * Templated control with two content slots, LeftContent and MainContent, each with an optional
 * DataTemplate. Its appearance comes from the default style keyed on SplitPanel. When the template
 * supplies a CheckBox named cbxBtn, checking and unchecking it queue two distinct user-behavior
 * messages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Business;

namespace TeacherAssistant.Controls
{
    public class SplitPanel : Control
    {
        private CheckBox cbx;
        static SplitPanel()
        {
            // Overriding the default style key makes WPF look up the style registered for
            // SplitPanel, typically in the theme's Generic.xaml, rather than Control's. Without it
            // the control renders no template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitPanel),
                new FrameworkPropertyMetadata(typeof(SplitPanel)));
        }

        public override void OnApplyTemplate()
        {
            // A template without cbxBtn is tolerated: the panel still shows its content but queues
            // no messages.
            cbx = GetTemplateChild("cbxBtn") as CheckBox;
            if (cbx != null)
            {
                // Unsubscribing first keeps handlers from stacking if the template is applied more
                // than once, so each toggle queues exactly one message.
                cbx.Unchecked -= new RoutedEventHandler(cbx_Unchecked);
                cbx.Checked -= new RoutedEventHandler(cbx_Checked);
                cbx.Checked += new RoutedEventHandler(cbx_Checked);
                cbx.Unchecked += new RoutedEventHandler(cbx_Unchecked);
            }
        }

        void cbx_Unchecked(object sender, RoutedEventArgs e)
        {
           MessageQueueManage.MessageQueue("JCZY-PC011");
        }

        void cbx_Checked(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("JCZY-PC012");
        }
        public object LeftContent
        {
            get { return GetValue(LeftContentProperty); }
            set { SetValue(LeftContentProperty, value); }
        }
        public object MainContent
        {
            get { return GetValue(MainContentProperty); }
            set { SetValue(MainContentProperty, value); }
        }

        public DataTemplate LeftContentTemplate
        {
            get { return (DataTemplate)GetValue(LeftContentTemplateProperty); }
            set { SetValue(LeftContentTemplateProperty, value); }
        }
        public DataTemplate MainContentTemplate
        {
            get { return (DataTemplate)GetValue(MainContentTemplateProperty); }
            set { SetValue(MainContentTemplateProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty LeftContentProperty =
          DependencyProperty.Register("LeftContent", typeof(Object), typeof(SplitPanel), null);

        public static readonly DependencyProperty MainContentProperty =
            DependencyProperty.Register("MainContent", typeof(Object), typeof(SplitPanel), null);

        public static readonly DependencyProperty LeftContentTemplateProperty =
           DependencyProperty.Register("LeftContentTemplate", typeof(Object), typeof(SplitPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty MainContentTemplateProperty =
            DependencyProperty.Register("MainContentTemplate", typeof(Object), typeof(SplitPanel), new PropertyMetadata(null));
    }
}
