/*
 * Supplies the property panels for media elements through the shared FileBase helper and hides one
 * option on the cached panel. The InitControl body is empty, so adding a media element needs no
 * setup here.
 */
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
	public class FileMedia : ElementBase
	{
		public override UserControl InitProperty(object item, Courseware Course)
		{
			return FileBase.InitFileProperty(item, Course);
		}

		public override UserControl InitPropertyCache(Courseware Course)
		{
            var fc = FileBase.InitFilePropertyCache() as FilePropertyControl ;
            // Collapses the element-visibility option on the cached file panel, as the audio and
            // Flash handlers also do.
            fc.ShowElementVisibility = System.Windows.Visibility.Collapsed;
            return fc;
		}

		public override void InitControl(Courseware Course, object para = null)
		{
		}
	}
}
