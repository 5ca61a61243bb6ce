/*
 * Supplies the property panels for image elements straight from the shared FileBase helper.
 * Neither panel is changed, and InitControl is empty.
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
	public class FileImage : ElementBase
	{
		public override UserControl InitProperty(object item, Courseware Course)
		{
			return FileBase.InitFileProperty(item, Course);
		}

		public override UserControl InitPropertyCache(Courseware Course)
		{
			// Unlike audio, Flash and media, the cached panel is returned as built, and its
			// element-visibility setting is left as it is.
			return FileBase.InitFilePropertyCache();
		}

		public override void InitControl(Courseware course, object para = null)
		{
		}

	}
}
