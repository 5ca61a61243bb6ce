/*
 * Page thumbnail list for the courseware editor. It handles renaming the current page and
 * drag-reordering the thumbnails. A press on a thumbnail grid records the point and sets a flag.
 * Moving 5 units or more starts a drag of the selected items and stores the start index in Index.
 * On drop, border_Drop may set IsOverHalfOfThumbnail, and iconList_Drop reads it to work out the
 * target and calls MoveThumbnails. The drop logic relies on border_Drop having run before
 * iconList_Drop reads the flag and clears it.
 */
using TeacherAssistant.CoursewareEditor.ViewModel;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.View
{
    /// <summary>
    /// PagesControl.xaml 的交互逻辑
    /// </summary>
    public partial class PagesControl:PageOperate
    {
        /// <summary>
        /// Index is -1 when no drag started from this list; it is set when a drag begins and reset
        /// after the drop.
        /// </summary>
        private  int Index=-1;
        /// <summary>
        /// (-1, -1) means no press point has been recorded.
        /// </summary>
        private Point MouseDownPosition = new Point(-1, -1);
        /// <summary>
        /// Set on press and cleared on release or when a drag starts, so one press starts at most
        /// one drag.
        /// </summary>
        private bool IsThumbnailMouseDown;
        private bool IsOverHalfOfThumbnail;
        public PagesControl()
        {
            InitializeComponent();
            AllowDrop = true;
        }

        private void ThumbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            string noww = ((TextBox)sender).Text;
            // The changed flag is set once, on the first text that differs from the plate title.
            // The case of a null title with empty text is skipped, though null differs from "".
            if (!Course.CurrentPage.DesingerCanvas.IsPageNameChanged)
            {
                if (noww != Course.CurrentPage.DesingerCanvas.PlateControlInfo.TitleText)
                {
                    if (Course.CurrentPage.DesingerCanvas.PlateControlInfo.TitleText != null || noww != "")
                        Course.CurrentPage.DesingerCanvas.IsPageNameChanged = true;
                }
            }
            // The page name follows every keystroke, whether or not the flag changed.
            Course.CurrentPage.PageName = noww;
        }
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
         {
             base.OnPreviewMouseLeftButtonUp(e);
             // Preview handlers tunnel, so any left-button release inside the control clears the
             // flag before a later move can start a drag.
             IsThumbnailMouseDown = false;
         }
        private void gridSmall_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsThumbnailMouseDown)
            {
                // If the sender is not a Grid or no point was recorded, the distance check is
                // skipped and the first move starts the drag.
                if (sender is Grid && MouseDownPosition.X != -1)
                {
                    Point temp = e.GetPosition(sender as Grid);
                    // The squared distance is compared with 25 to avoid a square root. For
                    // example, a move of (3,4) gives 9+16=25, which is not below 25, so the drag
                    // starts; a move of (3,3) gives 18 and returns.
                    double dis = (temp.X - MouseDownPosition.X) * (temp.X - MouseDownPosition.X) +
                                 (temp.Y - MouseDownPosition.Y) * (temp.Y - MouseDownPosition.Y);
                    if (dis < 5 * 5) 
                        return;
                }
                Index = GetCurrentIndex(s => e.GetPosition(s));
                IsThumbnailMouseDown = false;
                IList  iList = (iconList.SelectedItems);
                DataObject dataObject = new DataObject(typeof(IList ), iList);
                // DoDragDrop blocks until the drop ends. The data is the live SelectedItems list,
                // stored under the key typeof(IList).
                DragDrop.DoDragDrop(new Control(), dataObject, DragDropEffects.Copy);
            }
        }
        private void gridSmall_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsThumbnailMouseDown = true;
            if (sender is Grid)
            {
                MouseDownPosition = e.GetPosition(sender as Grid);
            }
            int nowIndex = GetCurrentIndex(s => e.GetPosition(s));

            // Pressing a thumbnail other than the selected one writes an operation log entry.
            if (nowIndex > -1 && nowIndex < iconList.Items.Count)
            {
                if (nowIndex != iconList.SelectedIndex)
                {
                    CommMethod.AddOperatorLog("KJBJ-BC029");
                }
            }
        }

        /// <summary>
        /// Scans the item containers in order and returns the first whose bounds contain the point,
        /// or -1. The delegate lets mouse and drag events each give the position relative to every
        /// item.
        /// </summary>
        private int GetCurrentIndex(GetPositionDelegate getPosition)
        {
            int index = -1;
            for (int i = 0; i < this.iconList.Items.Count; ++i)
            {
                ListViewItem item = GetListViewItem(i);
                if (item != null && this.IsMouseOverTarget(item, getPosition))
                {
                    index= i;
                    break;
                }
            }
            return index;
        }
        

        private ListViewItem GetListViewItem(int index)
        {
            // Until all containers are generated this returns null, so GetCurrentIndex gives -1.
            if (this.iconList.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return this.iconList.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        private bool IsMouseOverTarget(Visual target, GetPositionDelegate getPosition)
        {
            // Both the bounds and the point are in the item's own coordinates, so no transform is
            // needed.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = getPosition((IInputElement)target);
            return bounds.Contains(mousePos);
        }

        private delegate Point GetPositionDelegate(IInputElement element);

        /// <summary>
        /// 判断是往上插还是往下插
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void border_Drop(object sender, DragEventArgs e)
        {
            // A drop lower than 52 units inside the border marks insertion after that thumbnail.
            if (e.GetPosition(sender as Border).Y> 52)
            {
                IsOverHalfOfThumbnail = true;
            }
        }
        private void iconList_Drop(object sender, DragEventArgs e)
        {
            int i = this.GetCurrentIndex(s => e.GetPosition(s));
            e.Data.GetData(typeof(IList));
            // Example: a drop on the lower part of item 2 gives a target of 3.
            if (IsOverHalfOfThumbnail)
            {
                i++;
                IsOverHalfOfThumbnail = false;
            }
            // A drop outside every thumbnail appends at the end of the page list.
            if (i == -1)
            {
                i = Course.PageList.Count;
            }
            // A drag that did not start in this list leaves Index at -1 and moves nothing.
            if (Index != -1)
            {
                // This skips no-op moves: a single selected item dropped at its own index or just
                // after it. With item 2 selected, targets 2 and 3 do nothing. Multi-selections
                // always move.
                if (iconList.SelectedItems.Count != 1||iconList.SelectedIndex!=i-1&&iconList.SelectedIndex!=i)
                {
                    CommMethod.AddOperatorLog("KJBJ-BC053");
                    MoveThumbnails(i);
                }
                Index = -1;
            }
        }

        private void ThumbName_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tBlock = sender as TextBox;
            if (e.Key == Key.Return)
            {
                // Enter leaves the name box by moving focus to the next element.
                tBlock.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void ListView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            iconList.Focus();
        }

        private void ThumbNameScrollViewer_OnLoaded(object sender, RoutedEventArgs e)
        {
            var sc = sender as ScrollViewer;
            // On load, the name scroller jumps to its end.
            sc?.ScrollToBottom();
        }

        private void iconList_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the window from bouncing when a touch pan hits the
            // list's edge.
            e.Handled = true;
            
        }
    }
}
