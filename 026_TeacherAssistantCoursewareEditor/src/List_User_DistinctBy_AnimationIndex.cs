/*
 * Compares animation models by AnimationIndex alone, for example when removing duplicates.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.Core
{
    /// <summary>
    /// 用户自定义的Equals 方法
    /// </summary>
    public class List_User_DistinctBy_AnimationIndex : IEqualityComparer<AnimationModel>
    {
        public bool Equals(AnimationModel m1, AnimationModel m2)
        {
            if (m1.AnimationIndex == m2.AnimationIndex)
                return true;
            return false;
        }

        public int GetHashCode(AnimationModel obj)
        {
            // A constant hash puts every model in one bucket, so Equals alone decides equality.
            return 0;
        }
    }
}
