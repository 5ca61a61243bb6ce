using Quanevel.Common.Business.ViewModel;
using TeacherAssistant.Models.Classroom;

namespace TeacherAssistant.Modules.Classroom
{
    /// <summary>
    /// A classroom of the list as the preview window gets it: the entity (Res) whose push state the
    /// window changes.
    /// </summary>
    public class PackClassroomModel : NotifyBase
    {
        public PackClassroomModel(ClassRoomEntity res)
        {
            Res = res;
        }

        public ClassRoomEntity Res { get; private set; }
    }
}
