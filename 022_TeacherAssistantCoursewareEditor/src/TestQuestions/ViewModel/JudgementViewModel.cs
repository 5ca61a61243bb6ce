/*
 * Drives a true/false judgement question in edit and play modes. Commands receive the question's
 * Grid, find the button named answerButton in it and read the Judgement model through the grid's
 * DataContext. The answer button keeps a two-step state in its Content text. On "判断", the comment
 * command grades the choice, puts a right or wrong image in JudgementBmp and switches the caption
 * to "答案"; on "答案", it shows the correct option. The repeat command sets the button back to "判断"
 * and clears traces and the image, and the preview command toggles edit mode, backing up options
 * on the way in and restoring them on the way out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model;
using System.Windows.Ink;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class JudgementViewModel
    {
        /// <summary>
        /// Set by the preview command to the serialized question data when entering preview, and
        /// set to an empty string when leaving it.
        /// </summary>
        public string XML;
        public Judgement Model
        {
            get;
            set;
        }
        string rightImagePath = "../../TestQuestions/Images/right.png";
        string wrongImagePath = "../../TestQuestions/Images/wrong.png";
        /// <summary>
        /// Code[0] is used as the default right answer in InitDefaultMode.
        /// </summary>
        string[] Code = new string[] { "对", "错" };
        #region 构造函数
        /// <summary>
        /// A new question gets defaults here, but IsPlayMode is left as the Judgement constructor
        /// sets it.
        /// </summary>
        public JudgementViewModel()
        {
            Model = new Judgement();
            InitDefaultMode(Model);
        }

        /// <summary>
        /// Play mode is derived as the opposite of the model's edit flag, so a loaded question
        /// opens in play mode unless its IsEditedMode is set.
        /// </summary>
        public JudgementViewModel(Judgement model)
        {
            model.IsPlayMode = !model.IsEditedMode;
            Model = model;
        }
        #endregion

        #region 评论点击命令
        public DelegateCommand<Grid> CommentButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    // The button caption selects the step; with any caption other than the two
                    // checked below, the click does nothing.
                    Style normalStyle = Application.Current.FindResource("DaAnButtonStyle") as Style;
                    Button answerButton = grid.FindName("answerButton") as Button;
                    if (answerButton.Content.ToString() == "判断")
                    {
                        answerButton.Content = "答案";
                        Judgement data = (grid.DataContext as JudgementViewModel).Model;
                        answerButton.Style = normalStyle;
                        // QuestionComment only assigns an image while JudgementBmp is null, so a
                        // fresh result depends on the repeat or preview command having cleared it
                        // first.
                        QuestionComment(data);
                    }
                    else if (answerButton.Content.ToString() == "答案")
                    {
                        Judgement data = (grid.DataContext as JudgementViewModel).Model;
                        (data).JudgementBmp = null;
                        // The bitmap is cleared before the answer is revealed, so the right/wrong
                        // mark goes away while the correct option is shown checked.
                        ShowAnswer(data);
                    }
                });
            }
        }
        #endregion

        #region 重做点击命令
        public DelegateCommand<Grid> RepeatButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    // Sets the button back to the grading step, so the next click on it grades
                    // again.
                    Style normalStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    Button answerButton = grid.FindName("answerButton") as Button;
                    answerButton.Content = "判断";
                    answerButton.Style = normalStyle;

                    Judgement data = (grid.DataContext as JudgementViewModel).Model;
                    // Clearing JudgementBmp after ClearTrace lets the next QuestionComment call
                    // assign a new result image.
                    data.ClearTrace();
                    (data).JudgementBmp = null;
                });
            }
        }
        #endregion

        #region 解释显示点击命令
        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    grid.Visibility = Visibility.Visible;
                });
            }
        }
        #endregion

        #region 解释编辑点击命令
        public DelegateCommand<Grid> InterpretationEditButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    // Posts the code "CJST-BC006" to MessageQueueManage before showing the
                    // interpretation grid.
                    MessageQueueManage.MessageQueue("CJST-BC006");
                    grid.Visibility = Visibility.Visible;
                });
            }
        }
        #endregion

        #region 预览点击命令
        public DelegateCommand<Grid> PreviewButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    Judgement data = (grid.DataContext as JudgementViewModel).Model;
                    (data).JudgementBmp = null;
                    // Entering preview serializes the current Grid into XML, clones the options
                    // into OptionsBackup, clears traces and puts the answer button back at its
                    // grading step.
                    if (this.Model.IsEditedMode)
                    {
                        XML = QuestionCreator.GetQuestionData(grid, QuestionsType.Judgement);

                        data.OptionsBackup.Clear();
                        foreach (Option o in data.Options)
                        {
                            // Each option is cloned rather than referenced, so taps made during
                            // preview don't change the backed-up values.
                            data.OptionsBackup.Add(o.Clone());
                        }
                        data.ClearTrace();

                        Button answerButton = grid.FindName("answerButton") as Button;
                        answerButton.Content = "判断";
                        answerButton.Style = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    }
                    else
                    {
                        XML = "";
                        // Leaving preview restores tap and check state by index; OptionsBackup
                        // must hold at least as many entries as Options, or the indexer throws.
                        for (int i = 0; i < data.Options.Count; i++)
                        {
                            data.Options[i].IsCanTap = data.OptionsBackup[i].IsCanTap;
                            data.Options[i].IsChecked = data.OptionsBackup[i].IsChecked;
                        }
                    }
                    // The flag is flipped after either branch, so each click switches between edit
                    // and preview.
                    this.Model.IsEditedMode = !this.Model.IsEditedMode;
                });
            }
        }
        #endregion

        #region 解释关闭点击命令
        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>(grid =>
                {
                    grid.Visibility = Visibility.Hidden;
                });
            }
        }
        #endregion

        #region 自定义RadioButton选中时执行的命令
        public DelegateCommand<RadioButtonWithCircleEx> CheckedExCommand
        {
            get
            {
                return new DelegateCommand<RadioButtonWithCircleEx>(rb =>
                {
                    // Posts the code "CJST-BC009" whenever the custom radio button is checked, in
                    // any mode.
                    MessageQueueManage.MessageQueue("CJST-BC009");
                    Judgement model = rb.Tag as Judgement;
                    if (model.IsEditedMode)
                    {
                        // A selection sets the right answer only in edit mode. The radio button's
                        // Content text becomes RightAnswer, which grading later compares with each
                        // Option.Id, so the two must match.
                        model.RightAnswer = rb.Content.ToString();
                    }
                });
            }
        }
        #endregion

        #region 初始化默认设置
        /// <summary>
        /// The defaults are a text-only title, two options, the first Code entry as the right
        /// answer, and an interpretation that is enabled but empty. Title and interpretation fonts
        /// are set at sizes 24 and 30.
        /// </summary>
        public void InitDefaultMode(Judgement question)
        {
            question.DisplayMode = JudgementDisplayMode.TitleWithOnlyText;
            question.DefaultNum = 2;
            question.RightAnswer = Code[0];
            question.Title = "";

            question.HasInterpretation = true;
            question.Interpretation = "";

            question.TitleAttribute = new FontAttribute() { FontType = "微软雅黑", FontSize = 24, FontColor = Colors.Black };
            question.InterpretationAttribute = new FontAttribute() { FontType = "微软雅黑", FontSize = 30, FontColor = Colors.Black };
        }
        #endregion

        #region 对题目的解答进行评论
        /// <summary>
        /// Grades by walking every option and locking it against taps. An option is a mismatch when
        /// it is checked but isn't the right answer, or is unchecked but is the right answer. For
        /// example, with RightAnswer "对" and only the option with Id "错" checked, both options
        /// mismatch and the wrong image is set. If none mismatch, the right image is set after the
        /// loop.
        /// </summary>
        private void QuestionComment(Judgement data)
        {
            string rightAnswer = data.RightAnswer;
            foreach (Option o in data.Options)
            {
                o.IsCanTap = false;
                // Tests this.Model rather than data. Once an image is set, the later options are
                // still locked but no longer compared.
                if (this.Model.JudgementBmp == null)
                {
                    if ((o.Id != rightAnswer && o.IsChecked) || (!o.IsChecked && o.Id == rightAnswer))
                    {
                        this.Model.JudgementBmp = new BitmapImage(new Uri(wrongImagePath, UriKind.RelativeOrAbsolute));
                    }
                }
            }
            if (this.Model.JudgementBmp == null)
            {
                this.Model.JudgementBmp = new BitmapImage(new Uri(rightImagePath, UriKind.RelativeOrAbsolute));
            }
        }
        #endregion

        #region 显示正确选项
        /// <summary>
        /// Locks every option, checks the one whose Id equals RightAnswer and unchecks all the
        /// others.
        /// </summary>
        private void ShowAnswer(Judgement data)
        {
            string rightAnswer = data.RightAnswer;
            foreach (Option o in data.Options)
            {
                o.IsCanTap = false;
                if (o.Id == rightAnswer)
                {
                    o.IsChecked = true;
                }
                else
                {
                    o.IsChecked = false;
                }
            }
        }
        #endregion
    }
}
