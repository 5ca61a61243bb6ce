/*
 * A prompt window without buttons that shows a message and plays the PromptMessage storyboard from
 * its resources once it has loaded. When the storyboard completes, the window closes itself and
 * reports DialogResult true. A left click on the prompt stops the storyboard and closes the window
 * without a result, so a modal caller sees no true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib
{
    /// <summary>
    /// LocalMessageBoxWithoutButton.xaml 的交互逻辑
    /// </summary>
    public partial class LocalMessageBoxWithoutButton : Window
    {
        private Storyboard sb=new Storyboard();


        public LocalMessageBoxWithoutButton()
        {
            InitializeComponent();
        }

        public LocalMessageBoxWithoutButton(string message)
        {
            InitializeComponent();
            this.Loaded += LocalMessageBoxWithoutButton_Loaded;
            PART_PromptText.Text = message;
            PART_PromptText.ToolTip = message;
            sb = this.FindResource("PromptMessage") as Storyboard;
            // Removing the handler before adding it keeps sb_Completed attached only once to the
            // storyboard found in resources.
            sb.Completed -= sb_Completed;
            sb.Completed += sb_Completed;
        }

        void LocalMessageBoxWithoutButton_Loaded(object sender, RoutedEventArgs e)
        {
                sb.Begin();
        }

        void sb_Completed(object sender, EventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }


        private void promptGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            sb.Stop();
            this.Close();
        }
    }
}
