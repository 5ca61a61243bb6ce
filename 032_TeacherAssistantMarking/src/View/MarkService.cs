using System.Windows;
using System.Windows.Input;
using TeacherAssistant.Marking.Model;

namespace TeacherAssistant.Marking.View
{
    /// <summary>
    /// The marking state of a page, as attached properties that its child views inherit, and the
    /// commands the views send to the page.
    /// </summary>
    internal static class MarkService
    {
        public static readonly RoutedUICommand Submit = new RoutedUICommand("提交", "Submit", typeof(MarkService));
        public static readonly RoutedUICommand Review = new RoutedUICommand("回评", "Review", typeof(MarkService));
        public static readonly RoutedUICommand Switch = new RoutedUICommand("切换", "Switch", typeof(MarkService));

        public static readonly DependencyProperty ExamTypeProperty = DependencyProperty.RegisterAttached(
            "ExamType", typeof(ExamType), typeof(MarkService), new FrameworkPropertyMetadata(ExamType.在线, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ByPersonProperty = DependencyProperty.RegisterAttached(
            "ByPerson", typeof(bool), typeof(MarkService), new FrameworkPropertyMetadata(MireRa.BooleanBoxes.FalseBox, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty SheetIDProperty = DependencyProperty.RegisterAttached(
            "SheetID", typeof(string), typeof(MarkService), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The paper on screen.
        /// </summary>
        public static readonly DependencyProperty PaperProperty = DependencyProperty.RegisterAttached(
            "Paper", typeof(Paper), typeof(MarkService), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// The paper to return to when review ends.
        /// </summary>
        public static readonly DependencyProperty PreviousPaperProperty = DependencyProperty.RegisterAttached(
            "PreviousPaper", typeof(Paper), typeof(MarkService), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// True while a marked paper is being reviewed.
        /// </summary>
        public static readonly DependencyProperty IsReviewableProperty = DependencyProperty.RegisterAttached(
            "IsReviewable", typeof(bool), typeof(MarkService), new FrameworkPropertyMetadata(MireRa.BooleanBoxes.FalseBox, FrameworkPropertyMetadataOptions.Inherits));

        public static ExamType GetExamType(DependencyObject obj) => (ExamType)obj.GetValue(ExamTypeProperty);

        public static void SetExamType(DependencyObject obj, ExamType value) => obj.SetValue(ExamTypeProperty, value);

        public static bool GetByPerson(DependencyObject obj) => (bool)obj.GetValue(ByPersonProperty);

        public static void SetByPerson(DependencyObject obj, bool value) => obj.SetValue(ByPersonProperty, value);

        public static string GetSheetID(DependencyObject obj) => (string)obj.GetValue(SheetIDProperty);

        public static void SetSheetID(DependencyObject obj, string value) => obj.SetValue(SheetIDProperty, value);

        public static Paper GetPaper(DependencyObject obj) => (Paper)obj.GetValue(PaperProperty);

        public static void SetPaper(DependencyObject obj, Paper value) => obj.SetValue(PaperProperty, value);

        public static Paper GetPreviousPaper(DependencyObject obj) => (Paper)obj.GetValue(PreviousPaperProperty);

        public static void SetPreviousPaper(DependencyObject obj, Paper value) => obj.SetValue(PreviousPaperProperty, value);

        public static bool GetIsReviewable(DependencyObject obj) => (bool)obj.GetValue(IsReviewableProperty);

        public static void SetIsReviewable(DependencyObject obj, bool value) => obj.SetValue(IsReviewableProperty, value);
    }
}
