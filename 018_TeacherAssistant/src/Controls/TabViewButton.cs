/*
 * A radio button that, when checked, puts its View object into the Content of its TargetControl,
 * so a group of these buttons can switch which view a shared content host shows. OnCheck runs from
 * the Checked event and also from the change callbacks of both dependency properties, so setting
 * View or TargetControl on a button that is already checked still updates the host.
 */
using Quanevel.Common.Controls;
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.Controls
{
    public class TabViewButton : TRadioButton
    {
        public TabViewButton()
        {
            this.Checked += new RoutedEventHandler(TabViewButton_Checked);
        }

        void TabViewButton_Checked(object sender, RoutedEventArgs e)
        {
            OnCheck();
        }

        private void OnCheck()
        {
            if (this.IsChecked == true)
            {
                // Nothing changes unless both values are set, and unchecking never clears the
                // host; only the next checked button replaces its content.
                if (this.TargetControl != null &&this.View!=null)
                {
                    this.TargetControl.Content = this.View;
                }
            }
        }




        public object View
        {
            get { return GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }


        public ContentControl TargetControl
        {
            get { return GetValue(TargetControlProperty) as ContentControl; }
            set { SetValue(TargetControlProperty, value); }
        }


        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(object), typeof(TabViewButton), new PropertyMetadata(
                (sender, ee) => { (sender as TabViewButton).OnCheck(); }));

        public static readonly DependencyProperty TargetControlProperty = DependencyProperty.Register("TargetControl", typeof(ContentControl), typeof(TabViewButton), new PropertyMetadata(
                (sender, ee) => { (sender as TabViewButton).OnCheck(); })
);
    }
}
