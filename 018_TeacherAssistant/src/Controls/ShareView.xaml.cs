/*
 * Modal dialog for picking a share type. Each checked radio button copies its Tag text into the
 * public ShareType field, which starts as "0". The caller reads that field after ShowDialog
 * returns true from OK. Pressing the left mouse button on the element wired to the mouse handler
 * drags the window.
 */
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Controls;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// ShareView.xaml 的交互逻辑
    /// </summary>
    public partial class ShareView : TWindow
    {
        public string ShareType = "0";
        public ShareView()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as TRadioButton;
            // Every radio button wired to this handler needs a Tag, or ToString fails.
            ShareType = rb.Tag.ToString();
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
