using System;
using System.Collections.ObjectModel;
using System.Windows;
using Quanevel.Common.Controls;
using TeacherAssistant.Models.OnlineTest;

namespace TeacherAssistant.Modules.OnlineTest
{
    /// <summary>
    /// 预览检测：我的习题中加入检测的题目，可推送或保存。打开它的一方设 ViewModel、Browser 和两个事件。
    /// </summary>
    public partial class PushCheckWin : ShellWindow
    {
        public PushCheckViewModel ViewModel;

        /// <summary>
        /// 标题、题目和推送或保存完成后关闭本窗口的回调
        /// </summary>
        public Action<string, ObservableCollection<Exercise>, Action> PushEvent;
        public Action<string, ObservableCollection<Exercise>, Action> SaveEvent;

        public PushCheckWin()
        {
            InitializeComponent();
        }

        private void Push_Click(object sender, RoutedEventArgs e)
        {
            Raise(PushEvent);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Raise(SaveEvent);
        }

        private void Raise(Action<string, ObservableCollection<Exercise>, Action> handler)
        {
            if (!App.IsOnline)
            {
                App.ShowUnOnlineSb();
                return;
            }
            if (handler == null || ViewModel == null) return;
            if (ViewModel.ExerciseList.Count < 1)
            {
                Msg.ShowInfo("请至少选择一道习题加入检测！");
                return;
            }
            handler(ViewModel.PushTitle, ViewModel.ExerciseList, () =>
            {
                DialogResult = true;
                Close();
            });
        }

        private void ShellWindow_Closed(object sender, EventArgs e)
        {
            browser.Dispose();
        }
    }
}
