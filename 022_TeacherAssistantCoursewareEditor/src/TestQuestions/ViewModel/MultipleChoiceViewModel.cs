/*
 * Drives a multiple choice question whose right answer is a list of option Ids. As in the
 * judgement view model, commands get the question Grid, find answerButton and read the
 * MultipleChoice model through the grid's DataContext. The button's Content text acts as a step:
 * "判断" grades and shows a right or wrong image, and "答案" reveals every correct option. While
 * editing, checking or unchecking a CheckButtonEx adds or removes its Content in RightAnswer
 * without creating duplicates. The preview command serializes the question and backs up the
 * options when leaving edit mode, then restores them when returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class MultipleChoiceViewModel
    {
        
        /// <summary>
        /// Holds the grid data serialized on entering preview, and is set to an empty string when
        /// returning to edit mode.
        /// </summary>
        public string XML;
        public MultipleChoice Model
        {
            get;
            set;
        }
        string rightImagePath = "../../TestQuestions/Images/right.png";
        string wrongImagePath = "../../TestQuestions/Images/wrong.png";

        /// <summary>
        /// Ten single-letter option labels, A through J, in order.
        /// </summary>
        string[] Code = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };

        #region 构造函数

        public MultipleChoiceViewModel()
        {
            Model = new MultipleChoice();
            InitDefaultMode(Model);
        }


        /// <summary>
        /// A loaded model opens in play mode unless its IsEditedMode is set; defaults are not
        /// applied.
        /// </summary>
        public MultipleChoiceViewModel(MultipleChoice model)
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
                    // The style shown once grading has happened; the grading-step style is looked
                    // up but not assigned in this command.
                    Style normalStyle = Application.Current.FindResource("DaAnButtonStyle") as Style;
                    Style saveStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    Button answerButton = grid.FindName("answerButton") as Button;
                    if (answerButton.Content.ToString() == "判断")
                    {

                        answerButton.Content = "答案";
                        answerButton.Style = normalStyle;

                        MultipleChoice data = (grid.DataContext as MultipleChoiceViewModel).Model;

                        // Grading assigns an image only if JudgementBmp is still null, which the
                        // repeat and preview commands ensure by clearing it.
                        QuestionComment(data);
                    }
                    else if (answerButton.Content.ToString() == "答案")
                    {
                        MultipleChoice data = (grid.DataContext as MultipleChoiceViewModel).Model;
                        (data).JudgementBmp = null;
                        // Removes the right/wrong mark before checking the correct options.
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
                    // Sets the button back to the grading caption and style, so the next click
                    // grades again.
                    Style normalStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    Button answerButton = grid.FindName("answerButton") as Button;
                    answerButton.Content = "判断";
                    answerButton.Style = normalStyle;

                    MultipleChoice data = (grid.DataContext as MultipleChoiceViewModel).Model;
                    // Clears the marks first and then the result image, so a later QuestionComment
                    // call can set a new one.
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
                    MultipleChoice data = (grid.DataContext as MultipleChoiceViewModel).Model;
                    (data).JudgementBmp = null;
                    // Entering preview captures the grid as XML, sets edit mode off, clones the
                    // options into OptionsBackup, clears traces and resets the answer button to
                    // its grading step.
                    if (this.Model.IsEditedMode)
                    {
                        XML = QuestionCreator.GetQuestionData(grid, QuestionsType.MultipleChoice);
                        this.Model.IsEditedMode = false;

                        data.OptionsBackup.Clear();
                        foreach (Option o in data.Options)
                        {
                            // Clones keep the backup independent of taps made during preview.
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
                        // Restoring goes by index, so OptionsBackup must have at least
                        // Options.Count entries; an option added after the backup was taken would
                        // make the indexer throw.
                        for (int i = 0; i < data.Options.Count; i++)
                        {
                            data.Options[i].IsCanTap = data.OptionsBackup[i].IsCanTap;
                            data.Options[i].IsChecked = data.OptionsBackup[i].IsChecked;
                        }
                        // Unlike the judgement version, each branch sets the mode explicitly
                        // rather than flipping it afterwards.
                        this.Model.IsEditedMode = true;
                    }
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
                    // Posts the code "CJST-BC006" to MessageQueueManage before hiding the
                    // interpretation grid.
                    MessageQueueManage.MessageQueue("CJST-BC006");
                    grid.Visibility = Visibility.Hidden;
                });
            }
        }
        #endregion

        #region 自定义checkBox选中时执行的命令
        public DelegateCommand<CheckButtonEx> CheckedExCommand
        {
            get
            {
                return new DelegateCommand<CheckButtonEx>(cb =>
                {
                    MessageQueueManage.MessageQueue("CJST-BC009");
                    MultipleChoice model = cb.Tag as MultipleChoice;
                    // In edit mode, the box's Content text is added to RightAnswer only if it is
                    // absent. For example, checking "B" twice leaves the default list as
                    // {"A","B"}.
                    if (model.IsEditedMode && !model.RightAnswer.Contains(cb.Content.ToString()))
                    {
                        model.RightAnswer.Add(cb.Content.ToString());
                    }
                });
            }
        }
        #endregion

        #region 自定义checkBox取消选中时执行的命令
        public DelegateCommand<CheckButtonEx> UnCheckedExCommand
        {
            get
            {
                return new DelegateCommand<CheckButtonEx>(cb =>
                {
                    MultipleChoice model = cb.Tag as MultipleChoice;
                    // The Contains check makes unchecking an option that isn't in the list a
                    // no-op, and outside edit mode RightAnswer is left alone.
                    if (model.IsEditedMode && model.RightAnswer.Contains(cb.Content.ToString()))
                    {
                        model.RightAnswer.Remove(cb.Content.ToString());
                    }
                });
            }
        }
        #endregion

        #region 初始化默认设置

        /// <summary>
        /// The defaults are four options in the few-options text mode, an empty title, "A" as the
        /// only right answer and an enabled but empty interpretation. Title, option and
        /// interpretation fonts are set at sizes 24, 20 and 30.
        /// </summary>
        public void InitDefaultMode(MultipleChoice question)
        {
            question.DisplayMode = MultipleChoiceDisplayMode.OnlyTextWithFew;
            question.DefaultNum = 4;

            question.Title = "";
            question.RightAnswer = new List<string>() { "A" };

            question.HasInterpretation = true;
            question.Interpretation = "";

            question.TitleAttribute = new FontAttribute() { FontType = "黑体", FontSize = 24, FontColor = Colors.Black };
            question.OptionAttribute = new FontAttribute() { FontType = "宋体", FontSize = 20, FontColor = Colors.Black };            
            question.InterpretationAttribute = new FontAttribute() { FontType = "宋体", FontSize = 30, FontColor = Colors.Black };
        }
        #endregion

        #region 负责处理答案显示的业务
        /// <summary>
        /// Locks each option and checks exactly those whose Id appears in RightAnswer, unchecking
        /// the rest.
        /// </summary>
        private void ShowAnswer(MultipleChoice data)
        {
            foreach (Option o in data.Options)
            {
                o.IsCanTap = false;
                if (data.RightAnswer.Contains(o.Id))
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

        #region 对题目的解答进行评论

    

        /// <summary>
        /// An option mismatches when its checked state differs from whether its Id is in
        /// RightAnswer. For example, with RightAnswer {"A","C"} and only A checked, option C is
        /// unchecked but required, so the wrong image is set.
        /// </summary>
        private void QuestionComment(MultipleChoice data)
        {
            foreach (Option o in data.Options)
            {
                o.IsCanTap = false;
                // Tests this.Model rather than data, so a result image already set skips every
                // comparison.
                if (this.Model.JudgementBmp == null)
                {
                    if ((!data.RightAnswer.Contains(o.Id) && o.IsChecked) || (!o.IsChecked && data.RightAnswer.Contains(o.Id)))
                    {
                        this.Model.JudgementBmp = new BitmapImage(new Uri(wrongImagePath, UriKind.RelativeOrAbsolute));
                        // Returning at the first mismatch means options after it keep their
                        // current IsCanTap value.
                        return;
                    }
                }
            }
            // Reached when no option mismatched, or when an image was already present, in which
            // case it is kept.
            if (this.Model.JudgementBmp == null)
            {
                this.Model.JudgementBmp = new BitmapImage(new Uri(rightImagePath, UriKind.RelativeOrAbsolute));
            }
        }
        #endregion
    }
}
