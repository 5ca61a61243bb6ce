/*
 * Internal file-backed element handler with the same shape as FileCefBrowser. Property panels come
 * from FileBase, the panel instance hides element visibility, and activation leaves the canvas
 * unchanged.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory
{
    using CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.Core;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
    using System.Windows.Controls;

    class NBExperimentBase : ElementBase
    {
        public override UserControl InitProperty(object item, Courseware Course)
        {
            return FileBase.InitFileProperty(item, Course);
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {
            // This assumes FileBase gives a FilePropertyControl; for any other type the as cast
            // yields null before the visibility is set.
            FilePropertyControl filePropertyControl = FileBase.InitFilePropertyCache() as FilePropertyControl;
            filePropertyControl.ShowElementVisibility = System.Windows.Visibility.Collapsed;
            return filePropertyControl;
        }

        public override void InitControl(Courseware Course, object para = null)
        {

        }
    }
}
