/*
 * Code-behind for the multiple-choice question's property panel. Each of the four content-type
 * radio buttons queues its own behaviour code and sets the question's DisplayMode. Each button
 * picks the Few or More variant by comparing DefaultNum with 5, at click time. The option-count
 * and check-box handlers only queue codes.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
    public partial class MultipleChoicePropertyPanel : UserControl
    {
        #region 内部属性
        /// <summary>
        /// The setter also forwards the value to ArrangementControl.RoateVisiable; the getter
        /// returns only the stored field.
        /// </summary>
        public Visibility ShowElementVisibility
        {
            get { return showElementVisibility; }
            set
            {
                showElementVisibility = value;
                ArrangementControl.RoateVisiable = value;
            }
        }
        Visibility showElementVisibility;
        #endregion
        public MultipleChoicePropertyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The MultipleChoice is the DataContext of the Grid in the button's Tag. The mode is
        /// computed once, from the DefaultNum at click time, and any unmatched button name leaves
        /// it unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            MultipleChoice model = (rbtn.Tag as Grid).DataContext as MultipleChoice;
            switch (rbtn.Name)
            {
                case "onlyTextBtn":
                    MessageQueueManage.MessageQueue("CJST-BC011");
                    // Five or fewer options keep the base mode, and six or more switch to the 26
                    // variant, for example DefaultNum 6 with text only gives OnlyTextWithMore.
                    if (model.DefaultNum <= 5)
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.OnlyTextWithFew;
                    }
                    else
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.OnlyTextWithMore;
                    }
                    break;
                // The same threshold applies, so DefaultNum 4 gives TitleMediaWithFew and
                // DefaultNum 7 gives TitleMediaWithMore.
                case "titleMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC012");
                    if (model.DefaultNum <= 5)
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.TitleMediaWithFew;
                    }
                    else
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.TitleMediaWithMore;
                    }
                    break;
                // optionMediaBtn logs BC013 and selects the OptionMedia modes.
                case "optionMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC013");
                    if (model.DefaultNum <= 5)
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.OptionMediaWithFew;
                    }
                    else
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.OptionMediaWithMore;
                    }
                    break;
                // Media in both the title and the options, with the Few or More variant chosen by
                // the same 5-option limit.
                case "bothMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC014");
                    if (model.DefaultNum <= 5)
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.BothMediaWithFew;
                    }
                    else
                    {
                        model.DisplayMode = MultipleChoiceDisplayMode.BothMediaWithMore;
                    }
                    break;
            }
        }
        /// <summary>
        /// Only a code is queued. DisplayMode is not recomputed here, so a Few or More choice made
        /// earlier stays after the option count changes.
        /// </summary>
        private void optionNumBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MessageQueueManage.MessageQueue("CJST-BC005");
        }


        /// <summary>
        /// Only a behaviour code is queued when the box becomes checked; no model state is touched.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            MessageQueueManage.MessageQueue("CJST-BC010");
        }
    }
}
