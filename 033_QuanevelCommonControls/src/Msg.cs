/*
 * Builds and shows the library's message windows: modal info, error and confirm dialogs, a
 * self-closing animated prompt, and two busy overlays. When no owner object is given, each method
 * uses the last window in TWindow.AllOpenedWindow whose CanShowBusy is true. The prompt and busy
 * windows report false there, so they are never picked as owners. Dialog overloads chain down to
 * one full overload each and return the dialog result, with null read as false. Busy prompts
 * opened by ShowBusyPrompt are later found again by type in CloseBusyPrompt.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Controls.Windows;

namespace Quanevel.Common.Controls
{
    /// <summary>
    /// 消息类通用类
    /// </summary>
    public static class Msg
    {
        // 定义一个异常发生时，向外广播的事件
        public static event Action<string, Exception> ExceptionEvent;
        /// <summary>
        /// 显示信息提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowInfo(string content)
        {
            // Passing a null owner makes the full overload fall back to the topmost window that
            // allows busy display.
            return ShowInfo(content, null, null);
        }

        /// <summary>
        /// 显示信息提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowInfo(string content, DependencyObject owner)
        {
            return ShowInfo(content, owner, null);
        }

        /// <summary>
        /// 显示信息提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowInfo(string content, DependencyObject owner, EventHandler<EventArgs> Closed)
        {
            // With no owner given, the last opened window whose CanShowBusy is true becomes the
            // owner; LastOrDefault yields null when none qualifies.
            MsgWindow info = new MsgWindow(MsgWindow.MsgTypeEnum.Info, content)
            {
                Owner = (owner == null) ? TWindow.AllOpenedWindow.ToList().LastOrDefault(r => r.CanShowBusy) : Window.GetWindow(owner),
            };
            // When the chosen owner is itself a message window, its text is compared with the new
            // one so the same message is not stacked twice; in that case nothing is shown and
            // false is returned.
            MsgWindow current = info.Owner as MsgWindow;
            if (current != null)
            {
                //去除重复框
                if (!string.IsNullOrEmpty(current.txtAlert.Text ?? "") && current.txtAlert.Text == info.txtAlert.Text)
                {
                    return false;
                }
            }
            // The caller's Closed handler is optional; the wrapper forwards sender and args only
            // when one was supplied.
            info.Closed += delegate(object s, EventArgs e)
            {
                if (Closed != null)
                {
                    Closed(s, e);
                }
            };
            bool? dr = info.ShowDialog();

            // ShowDialog blocks until the window closes; a null result is reported as false, so
            // true comes only from a dialog result of true.
            return dr ?? false;
        }


        /// <summary>
        /// 显示错误提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowError(string content, Exception ex)
        {
            return ShowError(content, ex, null, null);
        }

        /// <summary>
        /// 显示错误提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowError(string content, Exception ex, DependencyObject owner)
        {
            return ShowError(content, ex, owner, null);
        }

        /// <summary>
        /// 显示错误提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowError(string content, Exception ex, DependencyObject owner, EventHandler<EventArgs> Closed)
        {
            // Subscribers to ExceptionEvent are notified before the dialog opens, so they run even
            // while the modal window is still waiting for the user.
            if (ExceptionEvent != null)
            {
                ExceptionEvent(content, ex);
            }

            // There is no duplicate-text check here, unlike ShowInfo, so an identical message
            // shown over an open message window still opens a new one.
            MsgWindow info = new MsgWindow(MsgWindow.MsgTypeEnum.Info, content)
            {
                Owner = (owner == null) ? TWindow.AllOpenedWindow.ToList().LastOrDefault(r => r.CanShowBusy) : Window.GetWindow(owner),
            };
            info.Closed += delegate(object s, EventArgs e)
            {
                if (Closed != null)
                {
                    Closed(s, e);
                }
            };
            bool? dr = info.ShowDialog();

            return dr ?? false;
        }

        /// <summary>
        /// 显示确认提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowConfirm(string content)
        {
            return ShowConfirm(content, null, null);
        }

        /// <summary>
        /// 显示确认提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowConfirm(string content, DependencyObject owner)
        {
            return ShowConfirm(content, owner, null);
        }

        /// <summary>
        /// 显示确认提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowConfirm(string content, DependencyObject owner, EventHandler<EventArgs> Closed)
        {
            // Null button captions leave the window's default captions in place.
            return ShowConfirm(content, owner, Closed, null, null);
        }
        /// <summary>
        /// 显示确认提示
        /// </summary>
        /// <param name="content">消息内容</param>
        public static bool ShowConfirm(string content, DependencyObject owner, EventHandler<EventArgs> Closed, string OkContent, string CancelContent)
        {
            MsgWindow info = new MsgWindow(MsgWindow.MsgTypeEnum.Confirm, content)
            {
                Owner = (owner == null) ? TWindow.AllOpenedWindow.ToList().LastOrDefault(r => r.CanShowBusy) : Window.GetWindow(owner),
            };
            info.Closed += delegate(object s, EventArgs e)
            {
                if (Closed != null)
                {
                    Closed(s, e);
                }
            };
            // Null or empty captions are ignored, so only non-empty text replaces the default OK
            // and cancel labels.
            if (!string.IsNullOrEmpty(OkContent))
                info.OkContent = OkContent;
            if (!string.IsNullOrEmpty(CancelContent))
                info.CancelContent = CancelContent;
            bool? dr = info.ShowDialog();

            return dr ?? false;
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        /// <param name="message">消息内容</param>
        public static void ShowPrompt(string message,
            PromptEnum promptEnum = PromptEnum.None,
            DependencyObject owner = null,
            double left = 0d,
            Action callBackAction = null)
        {
            // Existing prompts are closed first, so a new prompt replaces any that are still
            // animating.
            CloseAllPrompt();
            MsgPrompt current = new MsgPrompt(message, left, promptEnum, callBackAction)
                  {
                      Owner = (owner == null) ?
                      TWindow.AllOpenedWindow.ToList().LastOrDefault(r => r.CanShowBusy) : Window.GetWindow(owner),
                  };
            current.IsSupportModalShow = false;
            // The storyboard starts before the window is shown; when it completes, the prompt runs
            // the callback and closes itself, so callers never close it.
            current.ShowPrompt();
            current.Show();
        }

        public static void CloseAllPrompt()
        {
            try
            {
                // Matches the exact MsgPrompt type only, and the list is materialized before any
                // Close call so the loop works on a fixed snapshot; any exception while closing is
                // swallowed.
                var prompt = TWindow.AllOpenedWindow.Where(r => r.GetType() == typeof(MsgPrompt)).ToList();
                prompt.ForEach(r => { r.Close(); });
            }
            catch
            { }
        }

        #region 繁忙消息提示

        /// <summary>
        /// 进度条
        /// </summary>
        /// <param name="message">提示文本</param>
        public static IMsgBusy ShowBusy(string message, double left = 0d, DependencyObject owner = null)
        {
            // The window is returned as IMsgBusy so the caller can close this specific overlay,
            // whereas CloseBusy closes only the most recent one.
            MsgBusys busys = new MsgBusys();

            busys.Owner = (owner == null) ?
                TWindow.AllOpenedWindow.ToList().LastOrDefault(r => r.CanShowBusy) : Window.GetWindow(owner);

            // The overlay is placed at the owner's top-left corner; MsgBusys.Show then sizes it to
            // its owner.
            busys.Left = busys.Owner.Left;
            busys.Top = busys.Owner.Top;
            busys.InitMsgBusy(message, left);
            // This call resolves to MsgBusys.Show because the variable has that type, and that
            // method reassigns Owner to the last window with CanShowBusy true.
            busys.Show();
            return busys;
        }

        public static void CloseBusy()
        {
            // Only the last MsgBusys in the opened-window list is closed; with two overlays open,
            // two calls are needed.
            var topWindow = TWindow.AllOpenedWindow.LastOrDefault(r => r.GetType() == typeof(MsgBusys));
            if (topWindow != null)
            {
                topWindow.Close();
            }
        }

        /// <summary>
        /// 进度条提示
        /// </summary>
        /// <param name="message">提示文本</param>
        public static void ShowBusyPrompt(string message, double left = 0d, DependencyObject owner = null)
        {
            // Nothing is returned, unlike ShowBusy; CloseBusyPrompt later finds this window by its
            // type.
            MsgBusyPrompt busys = new MsgBusyPrompt();
            busys.Owner = (owner == null) ?
               TWindow.AllOpenedWindow.ToList().LastOrDefault(r => r.CanShowBusy) : Window.GetWindow(owner);

            busys.Left = busys.Owner.Left;
            busys.Top = busys.Owner.Top;
            busys.InitMsgBusyPrompt(message, left);
            busys.Show();
        }

        /// <summary>
        /// 提示进度条关闭;不过可以通过传入参数，做相应操作
        /// 
        /// 如果没有传入message参数且promptEnum为None，则直接关闭
        /// </summary>
        /// <param name="message">提示文本</param>
        /// <param name="promptEnum">提示图标类型</param>
        /// <param name="owner">未使用</param>
        /// <param name="left">Grid的Margin</param>
        /// <param name="callBackAction">提示结束后执行的动作</param>
        public static void CloseBusyPrompt(string message = null,
            PromptEnum promptEnum = PromptEnum.None,
            DependencyObject owner = null,
            double left = 0d,
            Action callBackAction = null)
        {
            // The last open MsgBusyPrompt is preferred; if one is found, only it is handled and
            // the method returns.
            var busys = TWindow.AllOpenedWindow.LastOrDefault(r => r.GetType() == typeof(MsgBusyPrompt)) as MsgBusyPrompt;

            #region 关闭设置

            if (busys != null)
            {
                // No text and no icon means close at once; otherwise the prompt shows its result
                // and closes after its animation. For example, a call with no arguments closes
                // immediately, while a message with PromptEnum.Yes shows the Yes image and that
                // text until the storyboard ends.
                if (string.IsNullOrEmpty(message) &&
                    promptEnum == PromptEnum.None)
                {
                    busys.CloseMsgBusyPrompt();
                    return;
                }
                busys.CloseMsgBusyPrompt(message,
                    left,
                    promptEnum,
                    callBackAction);
                return;
            }

            //循环获取对应的Busys
            foreach (MsgBusyPrompt win in Application.Current.Windows.OfType<MsgBusyPrompt>())
            {
                // Reached only when the opened-window list holds no MsgBusyPrompt; every
                // MsgBusyPrompt among Application.Current.Windows then gets the same
                // close-or-animate choice.
                if (win != null)
                {
                    if (string.IsNullOrEmpty(message) &&
                    promptEnum == PromptEnum.None)
                    {
                        win.CloseMsgBusyPrompt();
                        continue;
                    }
                    win.CloseMsgBusyPrompt(message,
                    left,
                    promptEnum,
                    callBackAction);
                }
            }

            #endregion
        }

        #endregion

    }
}
