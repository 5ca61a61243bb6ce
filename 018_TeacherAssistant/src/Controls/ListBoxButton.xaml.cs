/*
 * Drop-down button control. When the app is online, its child button closes the drop-down and runs
 * the caller-supplied action, or opens an AssociateBookView dialog if no action is set, then
 * queues a user-behavior message. When offline, it only shows the app's offline notice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;
using TeacherAssistant.Modules.AssociateBooks;
using TeacherAssistant.Modules;
using Quanevel.Common.ManageUserBehavior;
using TeacherAssistant.Core;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// ListBoxButton.xaml 的交互逻辑
    /// </summary>
    public partial class ListBoxButton : TUserControl
    {
        private ListBoxButtonVm vm;

        public ListBoxButton()
        {
            InitializeComponent();
            vm = new ListBoxButtonVm();
            // The view model becomes the DataContext so the XAML bindings resolve against it.
            DataContext = vm;
        }
        private void ChildButton_Click(object sender, RoutedEventArgs e)
        {
            if (App.IsOnline)
            {
                tDropDownBtn.IsOpen = false;
                if (ClickAddTeachingMaterialAction != null)
                {
                    ClickAddTeachingMaterialAction();
                }
                else
                {
                    // ShowDialog blocks, so the behavior message below is queued only after the
                    // dialog closes.
                    var view = new AssociateBookView();
                    view.ShowDialog();
                }
                MessageQueueManage.MessageQueue("ZKJ-PC002");
            }
            else
            {
              App.ShowUnOnlineSb();
            }
        }

        /// <summary>
        /// When set, this replaces the default AssociateBookView dialog. When left null, the dialog
        /// is shown instead.
        /// </summary>
        public Action ClickAddTeachingMaterialAction { get; set; }

        private void tbDisplayContent_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            tDropDownBtn.IsOpen = false;
        }
    }
}
