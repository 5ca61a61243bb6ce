/*
 * Builds the property panel for a network media item on the design canvas. InitPropertyCache
 * creates the shared file property control and hides its element-visibility section. InitProperty
 * takes the per-course cached control for the item's ChildTypeExtend and binds its tabs to the
 * selected item: the arrangement tab is always bound, and the animation tab only when the item's
 * inner control carries a FileModel. In that case the third tab is collapsed and the control is
 * returned with the FileModel as its DataContext; otherwise the result is null. InitControl does
 * nothing.
 */
using System.Media;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.FileControls;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    /// <summary>
    /// Element factory for network media items: pic, audio, video
    /// </summary>
    public class NetMedia : ElementBase
    {

        public override UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;
            // The control comes from the course's PropertyControlCache and is keyed by
            // ChildTypeExtend, so the same instance is rebound each time an item of that kind is
            // selected.
            FilePropertyControl filePropertyControl = (PropertyControlCache.GetInstance(Course).GetControl(designerItem.ChildTypeExtend, Course) as FilePropertyControl);//通用 

            TabControl tabControl = filePropertyControl.Content as TabControl;

            ArrangementControl arrange_control = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
            arrange_control.InitIntegerCourse(Course);
            // The view model is created only on the first binding; later calls keep it and only
            // swap its ArrangementModel.
            if (!(arrange_control.DataContext is ArrangementViewModel))
            {
                arrange_control.DataContext = new ArrangementViewModel(Course);
            }
            ArrangementViewModel arrange_vm = arrange_control.DataContext as ArrangementViewModel;
            arrange_vm.ArrangementModel = designerItem.ItemArrangementModel;

            // Path to the FileModel: DesignerItem.Content is a ContentControl, whose Content is a
            // Control whose DataContext is expected to be the FileModel.
            FileModel fileModel = ((designerItem.Content as ContentControl).Content as Control).DataContext as FileModel;
            if (fileModel != null)
            {
                // The FileModel and the arrangement tab now hold the same arrangement model
                // object, so a change made through either is seen by both.
                fileModel.ArrangeVM = designerItem.ItemArrangementModel;

                AnimationControl animation_control = (tabControl.Items[1] as TabItem).Content as AnimationControl;
                if (!(animation_control.DataContext is AnimationViewModel))
                {
                    animation_control.DataContext = new AnimationViewModel(Course);
                }

                AnimationViewModel animatioVM = animation_control.DataContext as AnimationViewModel;
                animatioVM.NameModel = designerItem.ItemAnimationNameModel;
                animatioVM.ItemName = designerItem.ItemName;

                TabItem tabitem3 = tabControl.Items[2] as TabItem;
                // The `as` cast yields null when the third tab is not a TabItem, and this check
                // skips the collapse in that case.
                if (tabitem3 != null)
                {
                    tabitem3.Visibility = Visibility.Collapsed;
                }
                filePropertyControl.DataContext = fileModel;

                return filePropertyControl;
            }
            // Items whose inner control carries no FileModel get no panel; the arrangement tab has
            // still been rebound to them above.
            return null;

        }

        /// <summary>
        /// 初始化属性缓存
        /// </summary>
        /// <returns></returns>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            FilePropertyControl filePropertyControl = FileBase.InitFilePropertyCache() as FilePropertyControl;
            // Network media items do not show the element-visibility section of the file panel.
            filePropertyControl.ShowElementVisibility = Visibility.Collapsed;


            return filePropertyControl;
        }



        public override void InitControl(Courseware Course, object para = null)
        {
        }
    }
}
