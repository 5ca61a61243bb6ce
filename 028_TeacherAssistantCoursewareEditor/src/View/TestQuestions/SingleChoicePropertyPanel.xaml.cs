/*
 * Property panel for a single-choice question. Radio-button clicks post a message code through
 * MessageQueueManage and set the question model's DisplayMode, picking the Few or More variant
 * from the option count. The correct-answer combo box takes its initial value from the view
 * model's Model.RightAnswer when it loads. The option-count and correct-answer selection handlers
 * only post message codes. ShowElementVisibility forwards its value to ArrangementControl.
 */
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.ManageUserBehavior;
using QuestionViewModel = TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using QuestionModel = TeacherAssistant.CoursewareEditor.Model.TestQuestions;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
	/// <summary>
	/// Interaction logic for SingleChoicePropertyPanel.xaml
	/// </summary>
	public partial class SingleChoicePropertyPanel : UserControl
	{
	    private Visibility showElementVisibility;

        /// <summary>
        /// The setter stores the value and also passes it to ArrangementControl.RoateVisiable, so
        /// both stay in step; the getter returns only the stored field.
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


        public SingleChoicePropertyPanel()
		{
			this.InitializeComponent();
		}

	    /// <summary>
	    /// The clicked RadioButton's Tag must be a Grid whose DataContext is a SingleChoice model,
	    /// because the casts are used without null checks.
	    /// </summary>
	    private void Button_Click(object sender, RoutedEventArgs e)
	    {
	        var radioButton = sender as RadioButton;
            var viewGrid = radioButton.Tag as Grid;
	        var view = viewGrid.DataContext as QuestionModel.SingleChoice;
	        // Buttons are matched by their XAML Name, and a name not listed here changes nothing.
	        // Each branch posts its own message code before setting the mode.
	        switch (radioButton.Name)
	        {
                case "onlyTextBtn":
	                MessageQueueManage.MessageQueue("CJST-BC011");
	                // Five or fewer options use the small layout and six or more the big one, so 5
	                // options gives OnlyTextWithFew and 6 gives OnlyTextWithMore; the same threshold applies
	                // in every case below.
	                if (view.DefaultNum <= 5)
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.OnlyTextWithFew;
	                }
	                else
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.OnlyTextWithMore;
	                }
	                break;
                case "titleMediaBtn":
	                MessageQueueManage.MessageQueue("CJST-BC012");
	                if (view.DefaultNum <= 5)
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.TitleMediaWithFew;
	                }
	                else
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.TitleMediaWithMore;
	                }
	                break;
                case "optionMediaBtn":
	                MessageQueueManage.MessageQueue("CJST-BC013");
	                if (view.DefaultNum <= 5)
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.OptionMediaWithFew;
	                }
	                else
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.OptionMediaWithMore;
	                }
	                break;
                case "bothMediaBtn":
	                MessageQueueManage.MessageQueue("CJST-BC014");
	                if (view.DefaultNum <= 5)
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.BothMediaWithFew;
	                }
	                else
	                {
	                    view.DisplayMode = QuestionModel.SingleChoiceDisplayMode.BothMediaWithMore;;
	                }
	                break;
	        }
	    }

        /// <summary>
        /// This handler reads the panel's DataContext as a SingleChoiceViewModel and uses its
        /// Model, while Button_Click reads a SingleChoice model from the Grid's DataContext.
        /// </summary>
        private void correctAnswerBox_Loaded(object sender, RoutedEventArgs e)
        {
            var view = DataContext as QuestionViewModel.SingleChoiceViewModel;
            var comboBox = sender as ComboBox;
            comboBox.SelectedValue = view.Model.RightAnswer;
        }

	    /// <summary>
	    /// Only a message code is posted here, so the option count in DefaultNum is not read or
	    /// changed.
	    /// </summary>
	    private void OptionNumBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	    {
            MessageQueueManage.MessageQueue("CJST-BC005");
	    }

	    /// <summary>
	    /// Only a message code is posted; RightAnswer is not written back from this handler.
	    /// </summary>
	    private void correctAnswerBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	    {
	        MessageQueueManage.MessageQueue("CJST-BC010");
	    }
	}
}
