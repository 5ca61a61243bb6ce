using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls;
using TeacherAssistant.Models;
using TeacherAssistant.Services;

namespace TeacherAssistant.Modules.Notice.View
{
    /// <summary>
    /// 消息通知: the platform's messages to the user (MessageManager), a page at a time, and the
    /// one picked. The main window opens it (OpenNotice) and keeps it: closing only hides it until
    /// Dispose.
    /// </summary>
    public partial class MessageNotice : TWindow, IDisposable
    {
        private readonly MainWindowViewModel mainViewModel;
        private bool disposed;

        public MessageNotice(MainWindowViewModel mainViewModel)
        {
            InitializeComponent();
            this.mainViewModel = mainViewModel;
            RefreshData();
        }

        /// <summary>
        /// Reloads the first page.
        /// </summary>
        public void RefreshData()
        {
            LoadPage(1);
        }

        /// <summary>
        /// Shows the message (the main window's banner was clicked).
        /// </summary>
        public void Preview(MessageInfoModel message)
        {
            if (message == null) return;
            theme.Text = message.Theme;
            author.Text = message.Author;
            content.Text = message.Content;
        }

        public void Dispose()
        {
            disposed = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!disposed)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnClosing(e);
        }

        private void LoadPage(int page)
        {
            var model = MessageManager.GetMessageInfo(page, false);
            if (!model.Succ || model.MessageList == null) return;
            messageList.ItemsSource = model.MessageList.list;
            if (pager.Total != model.MessageList.PageCount) pager.Total = model.MessageList.PageCount;
        }

        private void pager_ButtonClick(object sender, RoutedEventArgs e)
        {
            int page;
            if (int.TryParse(e.Source as string, out page)) LoadPage(page);
        }

        private void messageList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Preview(messageList.SelectedItem as MessageInfoModel);
        }
    }
}
