/*
 * Code-behind for the CreateWorkView window. It resizes a calendar drop-down from a resolution
 * value and forwards dragged resources to a callback. The constructor looks up two data templates,
 * and only when both are found does it track tbkResolution's DataContext to set tCalendarDrop's
 * width. Clicking popBack collapses the add popup. A LearnResModel dropped on the grid goes to
 * AddClickAction, which the owner must assign first.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quanevel.Common.Controls;
using TeacherAssistant.Controls.ResourceControl;
using System.Windows.Controls;
using Quanevel.Common.Utility.Logger;
using Quanevel.Common.Utility;
using System.Windows.Threading;

namespace TeacherAssistant.Modules.Homework
{
    /// <summary>
    /// CreateWorkView.xaml 的交互逻辑
    /// </summary>
    public partial class CreateWorkView : ShellWindow
    {
        private DataTemplate dtNomal = null;
        private DataTemplate dtLess = null;
        public CreateWorkView()
        {
            InitializeComponent();
            dtNomal = this.FindResource("AddSourceTemplate") as DataTemplate;
            dtLess = this.FindResource("AddSourceLessTemplate") as DataTemplate;
            if(dtNomal != null && dtLess != null)
            {
                tbkResolution.DataContextChanged += tbkResolution_DataContextChanged;
                // Applies the current value once, because DataContextChanged fires only on later
                // changes.
                ChangeResolution(tbkResolution.DataContext);
            }
            popBack.MouseLeftButtonDown += popBack_MouseLeftButtonDown;
        }

        void popBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            gridVisIsAddPopup.Visibility = Visibility.Collapsed; 
        }

        private void tbkResolution_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Convert.ToInt32 throws for values it cannot convert. The error is logged and the
            // width stays unchanged.
            try
            {
                ChangeResolution(e.NewValue);
            }
            catch (Exception ex)
            {
                Log.Error("切换分辨率出错", ex);
            }
        }

        private void ChangeResolution(object o)
        {
            // A null context converts to 0, so only a value of exactly 1 gives the wider 195
            // width. Anything else, such as 2 or null, gives 165.
            int res = Convert.ToInt32(o);
            if (res == 1)
            {
                tCalendarDrop.Width = 195;
            }
            else
            {
                tCalendarDrop.Width = 165;
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            IDataObject redata = e.Data;
            // Only data stored under the "Object" format that casts to LearnResModel is forwarded.
            // If no AddClickAction is assigned, the drop is ignored.
            if (redata.GetDataPresent("Object"))
            {
                LearnResModel tempMode = redata.GetData("Object") as LearnResModel;
                if (tempMode != null && AddClickAction != null)
                {
                    AddClickAction(tempMode);
                }
            }
        }

        /// <summary>
        /// Set by the owner to receive each dropped resource.
        /// </summary>
        public Action<LearnResModel> AddClickAction = null;
    }
}
