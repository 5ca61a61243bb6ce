using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.Model.FileControls
{
    /// <summary>
    /// Data of a file element (image, Flash, PPT, other file): the file's path and shown name, and
    /// the arrangement of the designer item that holds it.
    /// </summary>
    public class FileModel : ObservableObject, IFileModel
    {
        private string _sourcePath;
        private string _sourceName;
        private ArrangementModel _arrangeVM;

        public string SourcePath
        {
            get { return _sourcePath; }
            set { _sourcePath = value; Notify("SourcePath"); }
        }

        public string SourceName
        {
            get { return _sourceName; }
            set { _sourceName = value; Notify("SourceName"); }
        }

        public ArrangementModel ArrangeVM
        {
            get { return _arrangeVM; }
            set { _arrangeVM = value; Notify("ArrangeVM"); }
        }
    }
}
