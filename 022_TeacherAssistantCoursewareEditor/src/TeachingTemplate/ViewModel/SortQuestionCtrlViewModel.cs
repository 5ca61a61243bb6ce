/*
 * Drives a sort-question control by handing button commands over to a SortQuestionModel, which
 * holds the options, the learner's chosen order and the flags the view binds to. The commands move
 * the model between editing and a shuffled play or preview state. In that state Backup must run
 * before ConfusionOptions, because the shuffle rebuilds Options only from the backup. Commands
 * that receive a Grid find the answer button in it by the name "answerButton" and switch its text
 * between "判断" and "答案". SerializeToXml and DeserializeDataContractFromXml turn the model into XML
 * and back through TeachingTemplateSerializeHelper.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel
{
    /// <summary>
    /// FlowDocument subclass whose IsEnabledCore getter always returns true, so its own share of
    /// the enabled state is never disabled.
    /// </summary>
    public class MyFlowDocument : FlowDocument
    {
        protected override bool IsEnabledCore
        {
            get
            {
                return true;
            }
        }
    }
    public class SortQuestionCtrlViewModel
    {
        public SortQuestionModel Model { get; set; }
       
        /// <summary>
        /// Set by the first IniPlay call, so later calls on the same instance return at once.
        /// </summary>
        private bool isInit;
        
        #region 构造函数

        public SortQuestionCtrlViewModel()
        {
            this.Model = new SortQuestionModel();

            this.Model.DisplayMode = TeachingTemplateEnum.TemplateType.Text;

            this.Model.IsEditedMode = true;
        }
        /// <summary>
        /// IsPlayMode is set to the opposite of IsEditedMode. IsEditedMode is not written to XML,
        /// so a deserialized model keeps its field default of true and gets IsPlayMode false unless
        /// the caller changes it first.
        /// </summary>
        public SortQuestionCtrlViewModel(SortQuestionModel model)
        {
            model.IsPlayMode = !model.IsEditedMode;

            this.Model = model;
        }

        #endregion

        public void IniPlay()
        {
            if(isInit)
            {
                return;
            }

            isInit = true;

            // Refreshes HasInterpretation from the rich text before either branch runs.
            this.Model.CheckHasInterpretation();

            // In play mode the current options are saved to OptionsBackup and then replaced by
            // shuffled clones. In edit mode only the page split is recomputed.
            if(!this.Model.IsEditedMode)
            {
                this.Model.Backup();

                this.Model.ConfusionOptions();
            }
            else
            {
                this.Model.ChangePage();
            }
        }

        /// <summary>
        /// Holds the XML snapshot of the model taken when entering preview, and is set to an empty
        /// string when leaving preview.
        /// </summary>
        public string XML;

        /// <summary>
        /// Each get builds a new command. With "判断" it grades the chosen order and turns the button
        /// into "答案". With "答案" it fills in the correct order and collapses the button. Any other
        /// content does nothing.
        /// </summary>
        public DelegateCommand<Grid> CommentButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    Style daAnStyle = Application.Current.FindResource("DaAnButtonStyle") as Style;

                    Style panDuanStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;

                    Button answerButton = grid.FindName("answerButton") as Button;

                    if (answerButton.Content.ToString() == "判断")
                    {
                        answerButton.Content = "答案";

                        answerButton.Style = daAnStyle;

                        this.Model.Comment();
                    }
                    else if (answerButton.Content.ToString() == "答案")
                    {
                        this.Model.GetAnswer();

                        answerButton.Visibility = Visibility.Collapsed;
                    }
                });
            }
        }

        public DelegateCommand<Grid> RepeatButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // Puts the button back to "判断" before reshuffling from the OptionsBackup taken
                    // earlier. That backup is not refreshed here.
                    ResetCommentButton(grid);

                    this.Model.ConfusionOptions();
                });
            }
        }

        public DelegateCommand<Grid> InterpretationShowButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // Hides the grid passed in. InterpretationCloseButtonCommand makes it visible
                    // again.
                    grid.Visibility = Visibility.Hidden;

                    if (this.Model.IsEditedMode)
                    {
                        // Only in edit mode is the rich box named "interpretation" looked up and
                        // given focus through the model's GotFocusCommand.
                        BasicRichTextBox question = grid.FindName("interpretation") as BasicRichTextBox;

                        if (question != null)
                        {
                            this.Model.GotFocusCommand.Execute(question); 
                        }
                    }
                });
            }
        }

        public DelegateCommand<Grid> InterpretationCloseButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    grid.Visibility = Visibility.Visible;
                    // Recomputes HasInterpretation so the indicator matches the text left in the
                    // rich box after editing.
                    this.Model.CheckHasInterpretation();

                    this.Model.SelectMultRichBox();
                });
            }
        }

        public DelegateCommand<Grid> PreviewButtonCommand
        {
            get
            {
                return new DelegateCommand<Grid>((grid) =>
                {
                    // The branch follows the mode that was active before the toggle at the end.
                    // From edit mode it snapshots the XML, saves the options and shuffles clones.
                    // From preview it rebuilds the options in their saved order.
                    if (this.Model.IsEditedMode)
                    {
                        XML = SerializeToXml();

                        this.Model.CheckHasInterpretation();

                        // Must come before ConfusionOptions, which clears Options and refills it
                        // only from OptionsBackup.
                        this.Model.Backup();

                        this.Model.ConfusionOptions();

                        ResetCommentButton(grid);
                    }
                    else
                    {
                        XML = "";

                        this.Model.Restore();

                        this.Model.SelectMultRichBox();
                    }

                    this.Model.IsEditedMode = !this.Model.IsEditedMode;
                });
            }
        }

        public DelegateCommand<SortQuestionItem> SelectCommand
        {
            get
            {
                return new DelegateCommand<SortQuestionItem>((item) =>
                {
                    // Appends to the end, so SelectOptions keeps the order of clicks. SetCanSelect
                    // then finds the item in SelectOptions and sets its CanSelect to false.
                    this.Model.SelectOptions.Add(item);

                    this.Model.SetCanSelect(item);

                }, (item) =>
                {
                    // Can-execute is false while the answer is shown. ClearSelectOptions sets
                    // ShowAnswer false again.
                    return !this.Model.ShowAnswer;

                }); ;
            }
        }

        public DelegateCommand<object> DeleteCommand
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    // Undoes only the latest pick, and does nothing when nothing is picked.
                    // Calling SetCanSelect after the removal makes the item selectable again.
                    if (this.Model.SelectOptions.Count > 0)
                    {
                        SortQuestionItem item = this.Model.SelectOptions[this.Model.SelectOptions.Count - 1];

                        this.Model.SelectOptions.Remove(item);

                        this.Model.SetCanSelect(item);
                    }
                });
            }
        }

        public DelegateCommand<object> PageCommand
        {
            get
            {
                return new DelegateCommand<object>((obj) =>
                {
                    if (obj != null)
                    {
                        // "pre" shows the first page. Any other non-null parameter shows the
                        // second page, and null is ignored.
                        this.Model.IsfirstPage = obj.ToString() == "pre";

                        this.Model.ChangePage();
                    }
                });
            }
        }

        private void ResetCommentButton(Grid grid)
        {
            // Restores the button's "判断" text, its style from the application resources and its
            // visibility, undoing both states of CommentButtonCommand.
            Button answerButton = grid.FindName("answerButton") as Button;

            Style panDuanStyle = Application.Current.FindResource("PanDuanButtonStyle") as Style;

            answerButton.Content = "判断";

            answerButton.Style = panDuanStyle;

            answerButton.Visibility = Visibility.Visible;
        }

        #region 序列化相关

        /// <summary>
        /// 序列化为xml
        /// </summary>
        /// <returns>待反序列化的Xml</returns>
        public string SerializeToXml()
        {
            return TeachingTemplateSerializeHelper.SerializeDataContractToXml(Model, typeof(SortQuestionModel));
        }

        /// <summary>
        /// xml反序列化
        /// </summary>
        /// <param name="xml">xml字符串</param>
        /// <returns>视图模型</returns>
        public static SortQuestionCtrlViewModel DeserializeDataContractFromXml(string xml)
        {
            // The `as` cast gives null when the helper fails or returns another type.
            SortQuestionModel viewModel = TeachingTemplateSerializeHelper.DeserializeDataContractFromXml(xml, typeof(SortQuestionModel)) as SortQuestionModel;


            return new SortQuestionCtrlViewModel(viewModel);
        }
        #endregion
    }
}
