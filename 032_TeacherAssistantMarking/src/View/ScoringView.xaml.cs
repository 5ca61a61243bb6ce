using System;
using System.Windows;
using System.Windows.Controls;
using MireRa.Windows.Messaging;
using TeacherAssistant.Marking.Model;
using TeacherAssistant.Marking.Services;
using TeacherAssistant.Marking.Windows.Messaging;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// The score points of the paper on screen, their total and the submit button.
    /// </summary>
    public sealed partial class ScoringView : UserControl
    {
        /// <summary>
        /// Raised with the new state when the panel is expanded or collapsed.
        /// </summary>
        public event Action<bool> ExpandEvent;

        public bool IsExpanded => expander.IsChecked == true;

        public ScoringView()
        {
            InitializeComponent();
            Loaded += (sender, e) => Messenger.Default.Register<Paper>(this, Tokens.Resubmitted, OnResubmitted);
            Unloaded += (sender, e) => Messenger.Default.Unregister(this);
        }

        private void expander_Click(object sender, RoutedEventArgs e)
        {
            ExpandEvent?.Invoke(IsExpanded);
        }

        /// <summary>
        /// A new paper is submitted here and the page then loads the next one; a reviewed paper goes
        /// to the page, which confirms and sends it back through Tokens.Resubmitted.
        /// </summary>
        private async void Submit_Click(object sender, RoutedEventArgs e)
        {
            var paper = MarkService.GetPaper(this);
            if (paper == null || !scorePointBox.IsValid)
                return;
            if (MarkService.GetIsReviewable(this))
            {
                MarkService.Submit.Execute(null, this);
                return;
            }
            var result = await MarkingService.SubmitAsync(new Submit(Argument.Current.PersonID, paper), false);
            if (result != null && result.IsSuccess)
            {
                paper.EndEdit();
                MarkService.Submit.Execute(null, this);
            }
            else
            {
                MessageBox.Show(Window.GetWindow(this), "提交失败：" + result?.Desc, "阅卷", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private async void OnResubmitted(Paper paper)
        {
            var result = await MarkingService.SubmitAsync(new Submit(Argument.Current.PersonID, paper), true);
            if (result != null && result.IsSuccess)
            {
                paper.EndEdit();
                MarkService.Review.Execute("Exit", this);
            }
            else
            {
                MessageBox.Show(Window.GetWindow(this), "重新提交失败：" + result?.Desc, "阅卷", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
