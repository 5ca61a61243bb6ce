/*
 * Drives one single-choice question through editing, preview and grading. The commands take the
 * question's Grid (or an option button) and read the model back from its DataContext. They flip
 * the button named "answerButton" between its "判断" and "答案" labels. Entering preview snapshots the
 * question into XML and backs up option state, and leaving preview restores it. Grading locks
 * every option and sets JudgementBmp to the right or wrong image, which the repeat and preview
 * commands clear before the next grading.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.Converter;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.View.Controls;
namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class SingleChoiceViewModel
    {
        private string rightImagePath = "../../TestQuestions/Images/right.png";
        private string wrongImagePath = "../../TestQuestions/Images/wrong.png";
        private string[] Code = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };

        public TeacherAssistant.CoursewareEditor.Model.TestQuestions.SingleChoice Model { get; set; }


        /// <summary>
        /// Holds the XML snapshot taken when preview starts; it is reset to an empty string when
        /// editing resumes.
        /// </summary>
        public string XML;

        public SingleChoiceViewModel()
        {
            Model = new TeacherAssistant.CoursewareEditor.Model.TestQuestions.SingleChoice();
            InitDefaultMode(Model);
        }

        /// <summary>
        /// 用于创建预览时的模型
        /// </summary>
        public SingleChoiceViewModel(TeacherAssistant.CoursewareEditor.Model.TestQuestions.SingleChoice model)
        {
            // No defaults are applied here; IsPlayMode is the opposite of IsEditedMode, so a model
            // with IsEditedMode false opens with IsPlayMode true.
            model.IsPlayMode = !model.IsEditedMode;
            Model = model;
        }

        /// <summary>
        /// A new command is built on each get. The Grid must contain "answerButton" and have a
        /// SingleChoiceViewModel as DataContext, or a NullReferenceException follows. A press on
        /// "判断" grades and relabels to "答案". Later presses on "答案" clear the mark and show the
        /// correct option checked. The label stays "答案" until the repeat or preview command sets it
        /// back.
        /// </summary>
        public DelegateCommand<Grid> CommentButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    Style daAnButtonStyle = Application.Current.FindResource("DaAnButtonStyle") as Style;

                    Style panDuanButtonStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;

                    Button answerButton = grid.FindName("answerButton") as Button;

                    //当按钮为 “判断”时
                    if (answerButton.Content.ToString() == "判断")
                    {
                        answerButton.Content = "答案";
                        answerButton.Style = daAnButtonStyle;
                        SingleChoice data = (grid.DataContext as SingleChoiceViewModel).Model;

                        // QuestionComment only grades while JudgementBmp is null; this branch does
                        // not clear it and relies on the repeat and preview commands having done
                        // so when they restored the "判断" label.
                        QuestionComment(data);
                    }
                    else if (answerButton.Content.ToString() == "答案")  //当按钮为“答案”时
                    {
                        SingleChoice data = (grid.DataContext as SingleChoiceViewModel).Model;

                        data.JudgementBmp = null;
                        ShowAnswer(data);
                    }
                });
            }
        }

        /// <summary>
        /// Resets for another try: label back to "判断", traces cleared, and the grade mark removed
        /// so the next grading starts fresh.
        /// </summary>
        public DelegateCommand<Grid> RepeatButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    Style panDuanButtonStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;

                    Button answerButton = grid.FindName("answerButton") as Button;

                    answerButton.Content = "判断";
                    answerButton.Style = panDuanButtonStyle;

                    SingleChoice data = (grid.DataContext as SingleChoiceViewModel).Model;

                    data.ClearTrace();
                    data.JudgementBmp = null;
                });
            }
        }

        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = Visibility.Visible;
                });
            }
        }

        public DelegateCommand<Grid> InterpretationEditButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("CJST-BC006");
                    grid.Visibility = Visibility.Visible;
                });
            }
        }

        public DelegateCommand<Grid> PreviewButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    SingleChoice data = (grid.DataContext as SingleChoiceViewModel).Model;
                    // Cleared on both transitions, so a grade never carries across a switch
                    // between editing and preview.
                    data.JudgementBmp = null;
                    //当按钮是编辑状态时
                    if (this.Model.IsEditedMode == true)
                    {
                        // A Grid is not a ContentControl, so this snapshot copies no minimum size
                        // and does not reset GroupName.
                        XML=QuestionCreator.GetQuestionData(grid,QuestionsType.SingleChoice);
                        //保存选项数据
                        data.OptionsBackup.Clear();
                        // Clones are stored, so option changes made while previewing do not reach
                        // the backup.
                        foreach (var item in data.Options)
                        {
                            data.OptionsBackup.Add(item.Clone());
                        }
                       
                        data.ClearTrace();

                        Button answerButton = grid.FindName("answerButton") as Button;
                        answerButton.Content = "判断";
                        answerButton.Style = Application.Current.FindResource("PanDuanButtonStyle") as Style;
                    }  //当按钮是预览状态时
                    else
                    {
                        XML = "";
                        // Restores only IsCanTap and IsChecked, matched by position; OptionsBackup
                        // must hold at least as many entries as Options, or indexing throws
                        // ArgumentOutOfRangeException.
                        for (int i = 0; i < data.Options.Count; i++)
                        {
                            data.Options[i].IsCanTap = data.OptionsBackup[i].IsCanTap;
                            data.Options[i].IsChecked = data.OptionsBackup[i].IsChecked;
                        }
                    }

                    // The toggle comes last, so the branch above was chosen by the mode being
                    // left, not the one being entered.
                    this.Model.IsEditedMode = !this.Model.IsEditedMode;
                });
            }
        }

        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = Visibility.Collapsed;
                });
            }
        }

        public DelegateCommand<RadioButtonWithCircleEx> CheckedExCommand
        {
            get
            {
                // Every click queues the message code. Only in edit mode does the clicked option's
                // Content become RightAnswer; for example, an option showing "C" makes "C" the
                // answer. The option's Tag must hold the SingleChoice model.
                return new DelegateCommand<RadioButtonWithCircleEx>((rb) =>
                {
                    Quanevel.Common.ManageUserBehavior.MessageQueueManage.MessageQueue("CJST-BC009");
                    SingleChoice data = (rb.Tag as SingleChoice);
                    if (data.IsEditedMode == true)
                    {
                        
                        data.RightAnswer = rb.Content.ToString();
                    }
                });
            }
        }

        public void InitDefaultMode(SingleChoice question)
        {
            // A new question gets four options, answer "A", an empty title and interpretation with
            // the interpretation enabled, and separate fonts for title, options and
            // interpretation.
            question.DisplayMode = SingleChoiceDisplayMode.OnlyTextWithFew;
            question.DefaultNum = 4;
            question.RightAnswer = "A";
            question.Title = "";
            question.HasInterpretation = true;
            question.Interpretation = "";
            question.TitleAttribute = new FontAttribute() { FontType = "黑体", FontSize = 24, FontColor = System.Windows.Media.Colors.Black };
            question.OptionAttribute = new FontAttribute() { FontType = "宋体", FontSize = 20, FontColor = System.Windows.Media.Colors.Black };
            question.InterpretationAttribute = new FontAttribute() { FontType = "宋体", FontSize = 30, FontColor = System.Windows.Media.Colors.Black };

        }

        /// <summary>
        /// 点击判断按钮批阅时显示的内容
        /// </summary>
        private void QuestionComment(SingleChoice data)
        {
            string rightAnswer = data.RightAnswer;

            //判断每项选择必须为不可选状态
            foreach (var option in data.Options)
            {
                option.IsCanTap = false;
                if (this.Model.JudgementBmp == null)
                {
                    // An option is wrong when it is checked but is not the answer, or is the
                    // answer but unchecked. The first mismatch sets the wrong image, and later
                    // options are then only locked. For example, with answer "B" and "C" checked,
                    // A passes, but B is the answer and unchecked, so the wrong image is set at B.
                    if ((option.Id != rightAnswer && option.IsChecked == true) || (option.IsChecked == false && option.Id == rightAnswer))
                    {
                        this.Model.JudgementBmp = new System.Windows.Media.Imaging.BitmapImage(new Uri(wrongImagePath, UriKind.RelativeOrAbsolute));
                    }
                }
                
            }

            // With no mismatch, including when there are no options, the mark is still null, so
            // the right image is set.
            if (this.Model.JudgementBmp == null)
            {
                this.Model.JudgementBmp = new System.Windows.Media.Imaging.BitmapImage(new Uri(rightImagePath, UriKind.RelativeOrAbsolute));
            }
        }

        private void ShowAnswer(SingleChoice data)
        {
            string rightAnswer = data.RightAnswer;

            // Locks every option and checks only the one whose Id equals RightAnswer; if no Id
            // matches, all options end up unchecked.
            foreach (var option in data.Options)
            {
                option.IsCanTap = false;
                if (option.Id == rightAnswer)
                {
                    option.IsChecked = true;
                }
                else
                {
                    option.IsChecked = false;
                }
            }
        }

        
    }
}
