/*
 * Response model for the cms-ft/downloadRes call; Init ignores the response text and always sets
 * IsOk to true.
 */
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class AddDownloadCollectInfoXmlModel : ModelBase
    {
        public AddDownloadCollectInfoXmlModel()
        {
            this.NameSpace = "cms-ft/downloadRes";
        }

        public bool IsOk { get; set; }

        public override void Init(string result)
        {
            IsOk = true;
        }
    }
}
