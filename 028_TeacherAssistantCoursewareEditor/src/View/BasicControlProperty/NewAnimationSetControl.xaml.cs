using System;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 动画设置：当前页的动画列表、顺序、开始方式、速度和效果选项
    /// </summary>
    public partial class NewAnimationSetControl : UserControl
    {
        public NewAnimationSetControlViewModel VM { get; private set; }

        public NewAnimationSetControl(NewAnimationControlViewModel aniCtrlVm)
        {
            InitializeComponent();
            VM = new NewAnimationSetControlViewModel(aniCtrlVm, this);
            DataContext = VM;
        }

        private void aniListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VM.AnimationSelectionChangedCommand.Execute(aniListBox);
        }

        /// <summary>
        /// 列表中换了一个动画的效果（初次显示选中不算）
        /// </summary>
        private void AniButton_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AnimationBaseViewModel aniVm = (sender as ComboBox).DataContext as AnimationBaseViewModel;
            if (aniVm != null && e.AddedItems.Count > 0 && e.RemovedItems.Count > 0)
            {
                aniVm.SelectedAniButtonChangedCommand.Execute(null);
            }
        }

        private void colorPicker_ColorButtonClick(object sender, EventArgs e)
        {
            VM.SelectColorCommand.Execute(colorPopup);
            colorPopup.IsOpen = false;
        }
    }
}
