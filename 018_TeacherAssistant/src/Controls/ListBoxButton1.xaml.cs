/*
 * A drop-down button whose content binds to a ListBoxButtonVm1; its child button starts
 * associating a textbook, and picking any list entry closes the drop-down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.Controls;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Controls;
using Quanevel.Common.Events;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Utility;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// ListBoxButton1.xaml 的交互逻辑
    /// </summary>
    public partial class ListBoxButton1 : TUserControl
    {
        private ListBoxButtonVm1 vm;

        public Action ClickAddTeachingMaterialAction { get; set; }

        public ListBoxButton1()
        {
            InitializeComponent();
            vm = new ListBoxButtonVm1();
            this.DataContext = vm;
        }

        private void ChildButton_Click(object sender, RoutedEventArgs e)
        {
            // When offline, the drop-down stays open as it is and only the offline prompt is
            // shown.
            if (App.IsOnline)
            {
                this.tDropDownBtn.IsOpen = false;
                // A caller-supplied action replaces the default of opening the association dialog
                // modally; either way the drop-down is closed first.
                if (ClickAddTeachingMaterialAction != null)
                {
                    ClickAddTeachingMaterialAction();
                }
                else
                {
                    var window = new TeacherAssistant.Modules.AssociateBooks.AssociateBookView();
                    window.ShowDialog((DependencyObject)null, true);
                }
                //添加关联教材

                MessageQueueManage.MessageQueue("ZKJ-PC002");
            }
            else
            {
                App.ShowUnOnlineSb();
            }
        }

        private void ListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.tDropDownBtn.IsOpen = false;
        }

    }
}
