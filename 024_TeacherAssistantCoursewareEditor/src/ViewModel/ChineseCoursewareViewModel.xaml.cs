/*
 * Holds two observable collections for the view, one of master courseware models and one of the
 * user's own courseware models. Plain get/set properties expose them, so assigning a property
 * swaps in a new collection without raising any change notification.
 */
using System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.ViewModel
{
    public class ChineseCoursewareViewModel
    {
        /// <summary>
        ///  母版课件
        /// </summary>
        private ObservableCollection<MasterCoursewareModel> _masterCollection;
        /// <summary>
        ///  我的课件
        /// </summary>
        private ObservableCollection<MyCoursewareModel> _myCoursewareCollection;

        /// <summary>
        /// 母版课件集合
        /// </summary>
        public ObservableCollection<MasterCoursewareModel> MasterCollection { get => _masterCollection; set => _masterCollection = value; }
        /// <summary>
        /// 我的课件集合
        /// </summary>
        public ObservableCollection<MyCoursewareModel> MyCoursewareCollection { get => _myCoursewareCollection; set => _myCoursewareCollection = value; }
    }
}
