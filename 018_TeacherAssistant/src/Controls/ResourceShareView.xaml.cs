/*
 * A dialog whose checked radio button's Tag becomes ShareType. OK sets DialogResult to true and
 * closes, while Cancel closes without setting it, so ShowDialog returns true only through OK.
 * Pressing the left mouse button on the handled element drags the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ServiceModel;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// Interaction logic for ResourceShareView.xaml
    /// </summary>
    public partial class ResourceShareView : TWindow
    {
        /// <summary>
        /// Stays "0" until a radio button is checked, then holds that button's Tag as text.
        /// </summary>
        public string ShareType = "0";
        public ResourceShareView()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as TRadioButton;
            if (radioButton != null)
            {
                ShareType = radioButton.Tag.ToString();
            }
        }
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
