/*
 * File-backed element whose property panels are built by the shared FileBase helpers. Activation
 * does nothing to the canvas.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory
{
    using CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
    using System.Windows.Controls;

    public class FileCefBrowser : ElementBase
    {
        public override void InitControl(Courseware Course, object para = null)
        {

        }

        public override UserControl InitProperty(object designerItem, Courseware Course)
        {
            return FileBase.InitFileProperty(designerItem, Course);
        }

        /// <summary>
        /// Hides the element-visibility option on this element's panel. This assumes FileBase
        /// returns a FilePropertyControl; for any other type the as cast gives null before the
        /// property is set.
        /// </summary>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            FilePropertyControl filePropertyControl = FileBase.InitFilePropertyCache() as FilePropertyControl;
            filePropertyControl.ShowElementVisibility = System.Windows.Visibility.Collapsed;
            return filePropertyControl;
        }
    }
}
