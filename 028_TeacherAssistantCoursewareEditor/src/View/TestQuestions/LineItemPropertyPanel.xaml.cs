using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.ManageCenter;
using TeacherAssistant.CoursewareEditor.CommonUtils.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model.TestQuestions;
using TeacherAssistant.CoursewareEditor.CommonUtils.Controls.WrapControl;
using Quanevel.Common.ManageUserBehavior;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.TestQuestions
{
    public partial class LineItemPropertyPanel : UserControl
    {
        #region 内部属性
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
        /// <summary>
        /// This field is not read anywhere in the code shown here.
        /// </summary>
        bool isLoaded = false;
        public LineItemPropertyPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Layout handler for matching questions; the Tag Grid's DataContext must be a LineItem.
        /// The mode depends on the chosen layout, the orientation and the column count.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            LineItem viewModel = (rbtn.Tag as Grid).DataContext as LineItem;
            switch (rbtn.Name)
            {
                // Each case logs its own usage code before changing the mode, and the codes line
                // up with the other panels' layout buttons (BC011 to BC014).
                case "textTextBtn":
                    MessageQueueManage.MessageQueue("CJST-BC011");
                    // Any orientation other than Horizontal takes the vertical modes.
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        // Only 2 or 3 columns are mapped; any other count logs the click but
                        // leaves DisplayMode unchanged.
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyHorizonal2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyHorizonal3;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyVertical2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyVertical3;
                    }
                    break;
                case "textMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC012");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentTextImageHorizonal2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentTextImageHorizonal3;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentTextImageVertical2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentTextImageVertical3;
                    }
                    break;
                case "mediaTextBtn":
                    MessageQueueManage.MessageQueue("CJST-BC013");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentImageTextHorizonal2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentImageTextHorizonal3;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentImageTextVertical2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentImageTextVertical3;
                    }
                    break;
                // Both sides as media uses the ContentOnlyImage modes, for example Vertical with 3
                // columns gives ContentOnlyImageVertical3.
                case "mediaMediaBtn":
                    MessageQueueManage.MessageQueue("CJST-BC014");
                    if (viewModel.DisplayOrientation == LineItemOrientation.Horizontal)
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyImageHorizonal2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyImageHorizonal3;
                    }
                    else
                    {
                        if (viewModel.DefaultColumns == 2)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyImageVertical2;
                        else if (viewModel.DefaultColumns == 3)
                            viewModel.DisplayMode = LineItemDisplayMode.ContentOnlyImageVertical3;
                    }

                    break;

            }
        }

        /// <summary>
        /// Changing the column count clears Aplist on the view model. This assumes that whenever
        /// DataContext is set, it is a LineItemViewModel.
        /// </summary>
        private void ColumnComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext != null)
                (DataContext as LineItemViewModel).Aplist.Clear();
        }

        private void optionNumBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MessageQueueManage.MessageQueue("CJST-BC005");
        }
    }
}
