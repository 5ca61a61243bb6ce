/*
 * Provides the PowerPoint file element, whose main job is preparing the shared file property panel
 * for a selected item. InitProperty takes the cached FilePropertyControl for the item's type and
 * walks its three tabs: arrangement, animation and the newer animation editor. It then binds each
 * tab to the item's own models, so changes in the panel act on the item directly.
 * InitPropertyCache builds the control that is cached and hides its element visibility section,
 * and InitControl does nothing.
 */
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model.FileControls;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class FilePPT : ElementBase
    {
        /// <summary>
        /// Depends on a fixed tab layout: tab 0 is a ScrollViewer holding an ArrangementControl,
        /// tab 1 an AnimationControl and tab 2 a NewAnimationControl; a different layout makes one
        /// of the casts null and a later access throws.
        /// </summary>
        public override System.Windows.Controls.UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;

            FilePropertyControl fileControl = PropertyControlCache.GetInstance(Course).GetControl(designerItem.ChildTypeExtend,Course) as FilePropertyControl;
            TabControl tabControl = fileControl.Content as TabControl;
            ArrangementControl arrangementControl = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
            arrangementControl.InitIntegerCourse(Course);
            // The control comes from a cache and may be reused, so an existing
            // ArrangementViewModel is kept and only a missing or different DataContext is
            // replaced.
            if (arrangementControl.DataContext == null || !(arrangementControl.DataContext is PropertyGrid.ViewModel.BasicControlProperty.ArrangementViewModel))
            {
                arrangementControl.DataContext = new PropertyGrid.ViewModel.BasicControlProperty.ArrangementViewModel(Course);
            }
            PropertyGrid.ViewModel.BasicControlProperty.ArrangementViewModel arrangementViewModel = arrangementControl.DataContext as PropertyGrid.ViewModel.BasicControlProperty.ArrangementViewModel;
            // The view model gets the item's own arrangement model rather than a copy; the 1024 by
            // 768 limits are therefore written onto the item's model itself.
            arrangementViewModel.ArrangementModel = designerItem.ItemArrangementModel;
            arrangementViewModel.ArrangementModel.ItemMaxWidth = 1024;
            arrangementViewModel.ArrangementModel.ItemMaxHeight = 768;

            // A new FileModel is made on every call and only ArrangeVM is filled; it becomes the
            // panel's DataContext further down.
            FileModel fileModel = new FileModel();
            fileModel.ArrangeVM = designerItem.ItemArrangementModel;
            AnimationControl animationControl = (tabControl.Items[1] as TabItem).Content as AnimationControl;
            // The same reuse rule as for the arrangement tab keeps one AnimationViewModel across
            // selections.
            if (animationControl.DataContext == null || !(animationControl.DataContext is PropertyGrid.ViewModel.BasicControlProperty.AnimationViewModel))
            {
                animationControl.DataContext = new PropertyGrid.ViewModel.BasicControlProperty.AnimationViewModel(Course);
            }
            PropertyGrid.ViewModel.BasicControlProperty.AnimationViewModel animationViewModel = animationControl.DataContext as PropertyGrid.ViewModel.BasicControlProperty.AnimationViewModel;
          
            // Names and item name are replaced for each selection, so the reused view model shows
            // the current item.
            animationViewModel.NameModel = designerItem.ItemAnimationNameModel;
            animationViewModel.ItemName = designerItem.ItemName;
            fileControl.DataContext = fileModel;

            //新动画
            NewAnimationControl newAni = (tabControl.Items[2] as TabItem).Content as NewAnimationControl;
            // The template is loaded before UpdateProperty so that the update reads animations for
            // this courseware.
            newAni.VM.InitAnimationTemplate(Course);
            newAni.VM.UpdateProperty();

            return fileControl;
        }

        public override System.Windows.Controls.UserControl InitPropertyCache(PageManager.Courseware Course)
        {
            // Uses the shared file control builder and then hides the element visibility section
            // for this element type.
            FilePropertyControl fileControl = FileBase.InitFilePropertyCache() as FilePropertyControl;
            fileControl.ShowElementVisibility = System.Windows.Visibility.Collapsed;
            return fileControl;
        }

        /// <summary>
        /// Nothing is needed for this element when a control is created.
        /// </summary>
        public override void InitControl(PageManager.Courseware Course, object para = null)
        {
        }
    }
}
