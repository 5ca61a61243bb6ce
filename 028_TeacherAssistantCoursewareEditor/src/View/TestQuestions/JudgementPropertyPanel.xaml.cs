/*
 * Code-behind for the judgement question's property panel. Its radio buttons queue a behaviour
 * code and then set the question's DisplayMode. A converter maps the question's answer string to
 * and from the checked state of a pair of radio buttons, and the binding parameter picks which of
 * the two strings a button stands for.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
    public partial class JudgementPropertyPanel : UserControl
    {
        /// <summary>
        /// The setter also pushes the value to ArrangementControl.RoateVisiable; the getter returns
        /// only the stored field.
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
        public JudgementPropertyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Judgement is reached through the button's Tag, which must be a Grid whose
        /// DataContext is the question; any other button name leaves the model unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            Judgement model = (rbtn.Tag as Grid).DataContext as Judgement;
            switch (rbtn.Name)
            {
                case "onlyTextBtn":
                    MessageQueueManage.MessageQueue("CJST-BC011");
                    model.DisplayMode = JudgementDisplayMode.TitleWithOnlyText;
                    break;
                case "titleMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC012");
                    model.DisplayMode = JudgementDisplayMode.TitleWithMultiMedia;
                    break;
            }

        }

    }

    class RadioValueConvert : IValueConverter
    {

        const string RValue = "对";
        const string EValue = "错";

        /// <summary>
        /// Text that does not parse as a bool, such as "yes", counts as false.
        /// </summary>
        private bool BoolValue(object obj)
        {

            bool target = false;
            if (bool.TryParse(obj.ToString(), out target))
            {
                return target;
            }
            return false;
        }

        #region IValueConverter 成员

        /// <summary>
        /// Checked when the answer equals this button's string, for example value RValue with
        /// parameter "True" gives true and with "False" gives false; a non-string value is never
        /// checked.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            bool flag = BoolValue(parameter);
            string val = value as string;

            if (val != null)
            {
                return val == (flag ? RValue : EValue);
            }
            return false;
        }

        /// <summary>
        /// Checking a button writes its own string and unchecking writes the other one, so
        /// parameter "False" with value false yields RValue.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            bool parameterFlag = BoolValue(parameter);
            bool valueFlag = BoolValue(value);

            if (!parameterFlag)
            {
                return valueFlag ? EValue : RValue;
            }
            else
            {
                return valueFlag ? RValue : EValue;
            }
        }

        #endregion
    }


}
