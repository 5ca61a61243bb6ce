using System.ComponentModel;

namespace TeacherAssistant.Marking.Extensions
{
    internal static class IEditableObjectExtensions
    {
        /// <summary>
        /// Starts an edit on the object and returns it. With commit, a pending edit is ended first.
        /// </summary>
        public static T BeginEdit<T>(T obj, bool commit) where T : IEditableObject
        {
            if (obj != null)
            {
                if (commit)
                    obj.EndEdit();
                obj.BeginEdit();
            }
            return obj;
        }
    }
}
