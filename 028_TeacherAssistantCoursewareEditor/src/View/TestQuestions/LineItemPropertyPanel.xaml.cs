/*
 * Code-behind for the line-matching question's property panel. A click on a content-type radio
 * button queues a behaviour code and then chooses the LineItem's DisplayMode. The mode depends on
 * three things: which of the four buttons was clicked, whether the orientation is Horizontal, and
 * whether DefaultColumns is 2 or 3. A change to the column combo box empties the panel view
 * model's Aplist, and a change to the option count only queues a code.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
    public partial class LineItemPropertyPanel : UserControl
    {
        #region 内部属性
        /// <summary>
        /// The setter also hands the value to ArrangementControl.RoateVisiable; the getter returns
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
        #endregion
        bool isLoaded = false;
        public LineItemPropertyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The LineItem comes from the DataContext of the Grid held in the button's Tag. Any
        /// orientation other than Horizontal takes the V branch. Only DefaultColumns of 2 or 3 set
        /// a mode, so any other count leaves DisplayMode as it was. For example, textMediaBtn with
        /// Horizontal and 3 columns gives HTextToMediaToText.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            LineItem viewModel = (rbtn.Tag as Grid).DataContext as LineItem;
            switch (rbtn.Name)
            {
                // Text on every side, as a pair with two columns or as a chain of three with three
                // columns.
                case "textTextBtn":
                    MessageQueueManage.MessageQueue("CJST-BC011");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.HTextToText;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.HTextToTextToText;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.VTextToText;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.VTextToTextToText;
                    }
                    break;
                // With three columns the media sits in the middle and text sits at both ends.
                case "textMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC012");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.HTextToMedia;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.HTextToMediaToText;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.VTextToMedia;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.VTextToMediaToText;
                    }
                    break;
                // With three columns the pattern is mirrored, so media sits at both ends and text
                // sits in the middle, as in HMediaToTextToMedia.
                case "mediaTextBtn":
                    MessageQueueManage.MessageQueue("CJST-BC013");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.HMediaToText;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.HMediaToTextToMedia;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.VMediaToText;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.VMediaToTextToMedia;
                    }
                    break;
                // Both sides as media uses the MediaToMedia modes, for example Vertical with 3
                // columns gives VMediaToMediaToMedia.
                case "mediaMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC014");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.HMediaToMedia;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.HMediaToMediaToMedia;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.VMediaToMedia;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.VMediaToMediaToMedia;
                    }

                    break;

            }
        }

        /// <summary>
        /// This handler empties the Aplist of the panel's own DataContext on every column change.
        /// That DataContext is a LineItemViewModel, not the LineItem read in Button_Click. Nothing
        /// is cleared while the panel has no DataContext.
        /// </summary>
        private void ColumnComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext != null)
                (DataContext as LineItemViewModel).Aplist.Clear();
        }

        /// <summary>
        /// Only a behaviour code is queued; no model value is changed here.
        /// </summary>
        private void optionNumBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MessageQueueManage.MessageQueue("CJST-BC005");
        }
    }
}
