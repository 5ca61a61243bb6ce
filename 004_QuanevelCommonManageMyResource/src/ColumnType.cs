/*
 * Names the column data types, from VarChar to Char.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.DAL
{
    public enum ColumnType
    {
        VarChar,
        Bool,
        DateTime,
        Int,
        Int64,
        Integer,
        NvarChar,
        Char
    }
}
