/*
 * Drives a dialog where the user picks a period, then a subject, an edition and a volume from four
 * cascading combo boxes, and then adds the book. Each selection handler queues a behavior code,
 * shows the chosen item's name as the box's tooltip and asks the shared AssociateBookViewModel to
 * load the next level, so the choices have to be made in that order. The chosen volume is stored
 * on the model, and OK hands the model the window's Close method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Quanevel.Common.ManageUserBehavior;
using Quanevel.Common.Utility;
using TeacherAssistant.Core.Utility;
using TeacherAssistant.Modules.AssociateBooks;
using TeacherAssistant.Services;
using Quanevel.Common.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Core;
using TeacherAssistant.Models.AssociateBook;

namespace TeacherAssistant.Modules.AssociateBooks
{
    /// <summary>
    ///     AssociateBookView.xaml 的交互逻辑
    /// </summary>
    public partial class AssociateBookView : TWindow
    {
        private AssociateBookViewModel model;

        public AssociateBookView()
        {
            InitializeComponent();
            // One view model instance is the DataContext for the whole dialog, and every handler
            // below calls into this same instance.
            model = new AssociateBookViewModel();
            DataContext = model;

        }

        # region 通过点击菜单栏右侧的三个按钮

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is held, which is why it is wired to
            // the left-button-down event.
            DragMove();
        }
        private void cbPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Period value = this.cbPeriod.SelectedItem as Period;
            // SelectedItem is null when the box is cleared or refilled without a selection; then
            // no code is queued and the subject list is not reloaded.
            if (value != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC004");
                this.cbPeriod.ToolTip = value.PeriodName;
                //first step
                model.GetSubject();
            }
        }

        private void Subjectbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Subject value = this.cbSubject.SelectedItem as Subject;
            if (value != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC005");
                this.cbSubject.ToolTip = value.SubjectName;
                model.GetEdition();
            }

        }

        private void Versionbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Edition value = this.cbVersion.SelectedItem as Edition;
            if (value != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC006");
                this.cbVersion.ToolTip = value.EditionName;
                model.GetVolume();
            }
        }

        private void cbVolume_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Volume value = this.cbVolume.SelectedItem as Volume;
            if (value != null)
            {
                MessageQueueManage.MessageQueue("JCZY-PC007");
                this.cbVolume.ToolTip = value.VolumeName;
            }
            // This is assigned outside the null check, so clearing the volume box also sets
            // VolumeCurrent to null.
            this.model.VolumeCurrent = value;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Close is passed as a callback, so the window closes only when the model calls it.
            model.AddBook(Close);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        #endregion
    }
}
