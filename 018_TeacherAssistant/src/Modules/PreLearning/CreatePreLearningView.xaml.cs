/*
 * Code-behind for a view. The constructor wires up handlers for title edits, clicks on ContentTxt,
 * browser load and window close. Title edits and ContentTxt clicks each post one of two queue
 * messages, chosen by IsNew. Each browser load resizes its container by App.Rate, starting from
 * the first size measured. A drop carrying "Object" data hands the LearnResModel to
 * AddClickAction. Closing detaches the handlers, posts a message, marks MyResourcesViewModel for
 * refresh, then disposes the preview and the browser.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.Controls.ResourceControl;
using TeacherAssistant.Modules.PreResource;
using Quanevel.Common.Controls;
using Quanevel.Common.ManageUserBehavior;
using Xilium.CefGlue.WPF;

namespace TeacherAssistant.Modules.PreLearning
{
    public partial class CreatePreLearningView
    {
        /// <summary>
        /// Grid_Drop calls this with each dropped LearnResModel; while it is null, drops do
        /// nothing.
        /// </summary>
        public System.Action<LearnResModel> AddClickAction;
        /// <summary>
        /// Zero means not yet measured; browser_LoadEnd records the container size once and scales
        /// from that value.
        /// </summary>
        private double baseHeight = 0;
        private double baseWidth = 0;
        public CreatePreLearningView()
        {
            InitializeComponent();
            ContentTxt.MouseLeftButtonDown += ContentTxt_MouseDown;
            EditableTtile.TextChanged += EditableTtile_TextChanged;
            browser.LoadEnd += browser_LoadEnd;
            this.Closed += CreatePreLearningView_Closed;
        }

        private void CreatePreLearningView_Closed(object sender, EventArgs e)
        {
            // The empty catch swallows any failure, so a throw partway through leaves the
            // remaining cleanup steps undone.
            try
            {
                this.Closed -= CreatePreLearningView_Closed;
                EditableTtile.TextChanged -= EditableTtile_TextChanged;
                gd.weikeTitle.TextChanged -= gd.weikeTitle_TextChanged;
                // Both checks are needed because NetTask can be null even when WeikeRes exists.
                if (gd.vm.WeikeRes != null && gd.vm.WeikeRes.NetTask != null)
                {
                    gd.vm.WeikeRes.NetTask.Completed -= gd.NetTask_Completed;
                    gd.vm.WeikeRes.NetTask.StateChanged -= gd.NetTask_StateChanged;
                }

                MessageQueueManage.MessageQueue("KQDX-PC101");
                TeacherAssistant.Core.RefreshManager.AddToRefresh(typeof(MyResourcesViewModel));
                gd.previewControl.Dispose();

                // The task and resource are cleared only after their events were detached above.
                if (gd.vm.WeikeRes != null)
                {
                    gd.vm.WeikeRes.NetTask = null;
                    gd.vm.WeikeRes.Res = null;
                }

                if (browser != null)
                {
                    browser.LoadEnd -= browser_LoadEnd;
                    browser.Dispose();
                }
            }
            catch { }
        }

        void EditableTtile_TextChanged(object sender, TextChangeEventArgs e)
        {
            // IsNew picks which code is posted, so it must be set before the user can edit.
            if (IsNew)
            {
                MessageQueueManage.MessageQueue("KQDX-PC032");
            }
            else
            {
                MessageQueueManage.MessageQueue("KQDX-PC102");
            }
        }

        void ContentTxt_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsNew)
            {
                MessageQueueManage.MessageQueue("KQDX-PC033");
            }
            else
            {
                MessageQueueManage.MessageQueue("KQDX-PC103");
            }
        }
        public bool IsNew { get; set; }

        void browser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            // The resize runs through the dispatcher because it reads and sets WPF element sizes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Example: the first load measures 600 by 400 and, with App.Rate 1.5, sets 900 by
                // 600. Later loads reuse 600 by 400, so the scaling does not compound.
                if (baseHeight == 0 || baseWidth == 0)
                {
                    baseHeight = browserContainer.ActualHeight;
                    baseWidth = browserContainer.ActualWidth;
                }
                // If the container still measures zero, it is left alone and the next load tries
                // again.
                if (baseHeight != 0 && baseWidth != 0)
                {
                    this.browserContainer.Width = baseWidth * App.Rate;
                    this.browserContainer.Height = baseHeight * App.Rate;
                }
            }));
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            var dataObj = e.Data;
            // Drops without the "Object" format, or whose data is not a LearnResModel, are
            // ignored.
            if (dataObj.GetDataPresent("Object"))
            {
                var data = dataObj.GetData("Object") as LearnResModel;
                if (data != null)
                {
                    if (AddClickAction != null)
                    {
                        AddClickAction.Invoke(data);
                    }
                }
            }
        }
    }
}
