/*
 * Names the client subjects with fixed numeric codes from 1 to 9.
 */
using System;

namespace TeacherAssistant.CoursewareEditor
{
    public enum ClientSubject
    {
        Math=1,
        Chinese=2,
        English=3,
        Physics=4,
        Chemistry=5,
        Biology=6,
        Geo=7,
        His = 8,
        Pol = 9
    }
}
