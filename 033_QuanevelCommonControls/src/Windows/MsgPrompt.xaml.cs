/*
 * Self-closing prompt window. The constructor that takes a message sets the text, optional icon,
 * margin and callback and wires the storyboard's Completed handler. ShowPrompt starts the
 * animation, and on completion the callback runs and the window closes. Msg.ShowPrompt constructs
 * it, calls ShowPrompt, then Show.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace Quanevel.Common.Controls.Windows
{
    /// <summary>
    ///  提示消息窗口
    /// </summary>
    public partial class MsgPrompt : TWindow
    {
        /// <summary>
        /// 提示画面资源
        /// </summary>
        Storyboard PromptMessage;
        private Action CallBackAction;


        public MsgPrompt()
        {
            this.InitializeComponent();
            // This constructor loads the storyboard but registers no Completed handler, so a
            // prompt built this way does not close itself when the animation ends.
            this.PromptMessage = (Storyboard)this.FindResource("PromptMessage");
        }
        public MsgPrompt(string message,
            double left = 0d,
            PromptEnum promptEnum = PromptEnum.None,
            Action callBackAction = null)
        {
            this.InitializeComponent();
            this.PromptMessage = (Storyboard)this.FindResource("PromptMessage");

            // None hides the image; Yes and Wrong show an image loaded by pack URI.
            if (promptEnum == PromptEnum.None)
            {
                imgTips.Visibility = Visibility.Hidden;
            }
            else if (promptEnum == PromptEnum.Yes)
            {
                imgTips.Visibility = Visibility.Visible;
                imgTips.Source = new BitmapImage(new Uri("pack://application:,,,/TeacherAssistant;Component/Images/Main/Prompt_Yes.png", UriKind.Absolute));
            }
            else if (promptEnum == PromptEnum.Wrong)
            {
                imgTips.Visibility = Visibility.Visible;
                imgTips.Source = new BitmapImage(new Uri("pack://application:,,,/TeacherAssistant;Component/Images/Main/Prompt_Wrong.png", UriKind.Absolute));
            }
            this.PART_PromptText.Text = message;
            this.CallBackAction = callBackAction;
            this.promptGrid.Margin = new Thickness(left, 0, 0, 0);
            // The handler is attached here, but the animation does not start until ShowPrompt is
            // called.
            this.PromptMessage.Completed -= new EventHandler(this.PromptMessage_Completed);
            this.PromptMessage.Completed += new EventHandler(this.PromptMessage_Completed);

        }
        private void PromptMessage_Completed(object sender, EventArgs e)
        {
            if (CallBackAction != null)
            {
                CallBackAction.Invoke();
            }
            // Closing here makes the prompt's lifetime equal to the storyboard's duration.
            this.Close();
        }
        public void ShowPrompt()
        {
            if (this.PromptMessage != null)
            {
                this.PromptMessage.Begin();
            }
        }

        public override bool CanShowBusy
        {
            get
            {
                // False keeps the prompt out of owner lookups in Msg.
                return false;
            }
        }
    }
}
