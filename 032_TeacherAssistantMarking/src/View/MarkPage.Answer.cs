namespace TeacherAssistant.Marking.View
{
    internal sealed partial class MarkPage
    {
        /// <summary>
        /// Shows the question's answer and analysis in the answer window, placed beside the paper.
        /// </summary>
        private void OpenAnswerView(string content, string analysis)
        {
            AnswerWindow.IsExpandedStatic = true;
            answerView.ShowWindow(content, analysis);
            SetLocation();
        }

        private void OnAnswer(bool isChecked)
        {
            var paper = MarkService.GetPaper(this);
            if (isChecked && paper?.AnswerSheetItem != null)
                OpenAnswerView(paper.AnswerSheetItem.Content, paper.AnswerSheetItem.Analysis);
            else
                answerView.HideWindow(true);
        }
    }
}
