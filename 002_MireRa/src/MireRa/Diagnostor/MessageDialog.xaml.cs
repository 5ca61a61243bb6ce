/*
 * Shows a modal message window owned by the app's MainWindow. The Show overloads turn a main
 * message and any secondary items into a list of WPF inlines, close every message dialog already
 * open, and then block in ShowDialog until the new dialog closes. The CreateSecondary helpers
 * build the secondary items: grey text runs, a spacer run, or hyperlinks. Each hyperlink's command
 * runs a task or action and is also given OnCallback, which closes every open message dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using CommandLine;
using MireRa.Windows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MireRa.Diagnostor
{
    /// <summary>
    /// 通用消息框
    /// </summary>
    internal sealed partial class MessageDialog : Window
    {
        /// <summary>
        /// Opaque grey (119, 119, 119), shared by every plain secondary run that
        /// CreateSecondary(string) creates.
        /// </summary>
        private static readonly SolidColorBrush textColorSecondary = new SolidColorBrush(Color.FromArgb(255, 119, 119, 119)).Frozen();

        /// <summary>
        /// 显示错误讯息
        /// </summary>
        /// <param name="message">错误讯息</param>
        internal static void Show(string message) => Show(message, new Inline[0]);

        /// <summary>
        /// 显示错误讯息
        /// </summary>
        /// <param name="message">错误讯息</param>
        /// <param name="secondaries">次要错误讯息</param>
        internal static void Show(string message, params string[] secondaries) => Show(message, secondaries.Select(secondary => CreateSecondary(secondary)).ToArray());

        /// <summary>
        /// 显示错误讯息
        /// </summary>
        /// <param name="message">错误讯息</param>
        /// <param name="secondaries">次要错误讯息</param>
        internal static void Show(string message, params Inline[] secondaries)
        {
            // The main message always comes first, as an unstyled run. Secondaries follow only
            // when there is at least one, so Show("x") yields a single run and no spacer.
            List<Inline> collection = new List<Inline>();
            WindowCollection windows = Application.Current.Windows;
            collection.Add(new Run(message));
            if (secondaries != null && secondaries.Length > 0)
            {
                // The spacer run sits between the main message and the secondary items and
                // separates them.
                collection.Add(CreateSecondary());
                collection.AddRange(secondaries);
            }
            // Closing existing dialogs first keeps an earlier message dialog from staying open
            // under the new one.
            ForceClose();
            // The owner is the first open MainWindow, or null when none is open. ShowDialog blocks
            // the caller until this dialog closes.
            new MessageDialog(windows.OfType<MainWindow>().FirstOrDefault(), collection).ShowDialog();
        }

        /// <summary>
        /// 关闭对话框
        /// </summary>
        internal static void ForceClose()
        {
            foreach (MessageDialog dialog in Application.Current.Windows.OfType<MessageDialog>())
            {
                dialog.Close();
            }
        }

        /// <summary>
        /// 创建空行
        /// </summary>
        internal static Run CreateSecondary()
        {
            // A dash between two line breaks. The small size and transparent colour leave only
            // vertical space between the main message and the secondaries.
            Run lineBreak = new Run("\r\n-\r\n");

            // 设置字体
            lineBreak.FontSize = 8;
            lineBreak.Foreground = Brushes.Transparent;

            return lineBreak;
        }

        /// <summary>
        /// 设置次级消息
        /// </summary>
        /// <param name="text">次级消息</param>
        internal static Run CreateSecondary(string text)
        {
            Run run = new Run(text);

            // 设置字体
            run.FontSize = 14;
            run.Foreground = textColorSecondary;

            return run;
        }

        /// <summary>
        /// 设置次级消息
        /// </summary>
        /// <param name="text">次级消息</param>
        /// <param name="task">要执行的操作</param>
        internal static Hyperlink CreateSecondary(string text, Task task)
        {
            // The command passes TaskScheduler.Default to task.Start, so the task runs on the
            // default thread-pool scheduler. A Task can be started only once, so calling Start a
            // second time on the same task throws InvalidOperationException.
            Hyperlink hyperlink = new Hyperlink(new Run(text)) { Command = new DelegateCommand<TaskScheduler>(task.Start, OnCallback<TaskScheduler>), CommandParameter = TaskScheduler.Default };

            hyperlink.FontSize = 14;
            // Setting FocusVisualStyle to null removes the dashed focus rectangle that WPF draws
            // around the link when it has keyboard focus.
            hyperlink.FocusVisualStyle = null;

            return hyperlink;
        }

        /// <summary>
        /// 设置次级消息
        /// </summary>
        /// <param name="text">次级消息</param>
        /// <param name="action">要执行的操作</param>
        internal static Hyperlink CreateSecondary(string text, Action action)
        {
            Hyperlink hyperlink = new Hyperlink(new Run(text)) { Command = new DelegateCommand(action, OnCallback) };

            hyperlink.FontSize = 14;
            hyperlink.FocusVisualStyle = null;

            return hyperlink;
        }

        /// <summary>
        /// 设置次级消息
        /// </summary>
        /// <param name="text">次级消息</param>
        /// <param name="action">要执行的操作</param>
        /// <param name="obj">执行操作的参数</param>
        internal static Hyperlink CreateSecondary<T>(string text, Action<T> action, T obj)
        {
            // WPF passes CommandParameter to the command when the link is clicked, so obj is the
            // value meant for action.
            Hyperlink hyperlink = new Hyperlink(new Run(text)) { Command = new DelegateCommand<T>(action, OnCallback<T>), CommandParameter = obj };

            hyperlink.FontSize = 14;
            hyperlink.FocusVisualStyle = null;

            return hyperlink;
        }

        /// <summary>
        /// “确定”或“取消”按钮的命令回调函数
        /// </summary>
        /// <param name="command">命令</param>
        private static void OnCallback(ICommand command)
        {
            // The command argument is ignored. The callback closes every open message dialog.
            ForceClose();
        }

        /// <summary>
        /// “确定”或“取消”按钮的命令回调函数
        /// </summary>
        /// <param name="command">命令</param>
        /// <param name="obj">执行操作的参数</param>
        private static void OnCallback<T>(ICommand command, T obj)
        {
            ForceClose();
        }

        /// <summary>
        /// 错误讯息
        /// </summary>
        /// <param name="owner">所有者</param>
        /// <param name="inlines">错误讯息及次级错误讯息</param>
        private MessageDialog(Window owner, IEnumerable<Inline> inlines)
        {
            this.InitializeComponent();

            // 设置所有者（以便修改非客户区样式）
            this.Owner = owner;

            // TB_Message comes from the window's markup. The inlines are added in list order: main
            // message, then spacer, then secondaries.
            this.TB_Message.Inlines.AddRange(inlines);
        }
    }
}
