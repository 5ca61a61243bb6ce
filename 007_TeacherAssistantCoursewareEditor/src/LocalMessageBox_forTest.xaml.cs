/*
 * The message window that LocalMessageBoxShow opens. It fills its title, message, tooltip and
 * extra message text, stays topmost, and shows the No button only when asked. OK and No set
 * DialogResult to true or false unless IsShow is set, because a window opened with Show has no
 * dialog result to set. Cancel only closes the window, and pressing the grid drags it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TeacherAssistant.CoursewareEditor.UIBaseLib
{
    /// <summary>
    /// LocalMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class LocalMessageBox : Window
    {
        /// <summary>
        /// True when the box was opened modelessly; the OK and No handlers then only close it.
        /// </summary>
        bool IsShow=false;

        public LocalMessageBox()
        {
            InitializeComponent();
        }

        public LocalMessageBox(String title, String msg, bool isOkAndNo = false,bool isShow=false,string exmsg="")
        {
            InitializeComponent();
            this.Title = title;
            this.tblConfirmMessageToolTip.Text = msg;
            tblConfirmMessage.Text = msg;
            this.tblexConfirmMessage.Text = exmsg;
            this.Topmost = true;
            IsShow = isShow;
            if (isOkAndNo)
            {
                NoButton.Visibility = Visibility.Visible;
            }
        }



        /// <summary>
        /// Stores the captions in each button's Tag; a null or empty argument leaves that button's
        /// Tag unchanged.
        /// </summary>
        public void SetButtonContent(String okButton, String noButton = "")
        {
            if (!String.IsNullOrEmpty(okButton))
            {
                OkButton.Tag = okButton;
            }
            if (!String.IsNullOrEmpty(noButton))
            {
                NoButton.Tag = noButton;
            }
        }


        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!IsShow)
            {
                this.DialogResult = true;
            }
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            if (!IsShow)
            {
                this.DialogResult = false;
            }
            this.Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
