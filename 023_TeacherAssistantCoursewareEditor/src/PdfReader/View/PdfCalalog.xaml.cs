/*
 * Code-behind for a catalog panel in the PDF reader that turns list selections into page jumps.
 * Both selection handlers, one for chapters and one for views, log a usage event, call the
 * optional OnSelectionChanged callback and then call GoPage. GoPage runs the GoPage command of a
 * PdfCalalogViewModel DataContext. Key presses that reach UIElement_OnPreviewKeyDown are
 * swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.View
{
    /// <summary>
    /// PdfCalalog.xaml 的交互逻辑
    /// </summary>
    public partial class PdfCalalog : UserControl
    {
        /// <summary>
        /// 目录选中改变时隐藏菜单
        /// </summary>
        public Action OnSelectionChanged { get; set; }

        public PdfCalalog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PdfCalalog_Loaded);
        }

        void PdfCalalog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the preview event handled keeps the key from reaching the element's own
            // handlers, so the keyboard cannot move the selection there.
            e.Handled = true;
        }

        /// <summary>
        /// 章节切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //埋点-PDF阅读器 - 左侧章节目录切换
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC004");
            // The callback is optional and always runs before the page jump.
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged();
            }
            GoPage(sender);
        }

        /// <summary>
        /// 视图切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectorViews_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //埋点-PDF阅读器 - 切换视图
            Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("YYJC-PC005");
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged();
            }
            GoPage(sender);
        }

        private void GoPage(object sender)
        {
            // Nothing happens when the DataContext is not a PdfCalalogViewModel or its GoPage
            // command is null. The command receives the selector control itself, not the selected
            // item.
            var pdfCalalogViewModel = this.DataContext as PdfReader.ViewModel.PdfCalalogViewModel;
            if (pdfCalalogViewModel != null)
            {
                if (pdfCalalogViewModel.GoPage != null)
                {
                    pdfCalalogViewModel.GoPage.Execute(sender);
                }
            }
        }
    }
}
