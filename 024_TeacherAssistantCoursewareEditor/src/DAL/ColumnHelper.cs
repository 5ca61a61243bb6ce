/*
 * Builds the SQL text for one column, either as an ALTER TABLE ADD COLUMN statement or as a column
 * entry inside a CREATE TABLE body. Both builders use GetTypeInfo for the type name. They then add
 * "NOT NULL " when the column is not nullable, followed by DefaultString.
 */
using System;


namespace TeacherAssistant.CoursewareEditor.DAL
{
    internal class ColumnHelper
    {
        /// <summary>
        /// The private constructor prevents instances, so the class is used only through its static
        /// methods.
        /// </summary>
        private ColumnHelper()
        {
        }

        /// <summary>
        /// Alter语句
        /// </summary>
        /// <returns></returns>
        public static string Alter(Column column, string tablename)
        {
            // Example: a non-nullable VarChar column Title of length 50 with an empty
            // DefaultString on table Book gives "ALTER TABLE Book ADD COLUMN [Title] VarChar(50)
            // NOT NULL ".
            return string.Format("ALTER TABLE {0} ADD COLUMN [{1}] {2} {3}",
                tablename, column.Name, GetTypeInfo(column), ((column.IsNullable ? string.Empty : "NOT NULL ") + column.DefaultString));
        }

        /// <summary>
        /// 建表语句
        /// </summary>
        /// <returns></returns>
        public static string TableColum(Column column)
        {
            return string.Format("[{0}] {1} {2}", column.Name, GetTypeInfo(column), ((column.IsNullable ? string.Empty : "NOT NULL ") + column.DefaultString));
        }

        /// <summary>
        /// Sized types get the column's length in parentheses; for example, Int with length 4 gives
        /// "INT(4)".
        /// </summary>
        private static string GetTypeInfo(Column column)
        {
            switch (column.ColumnType)
            {
                case ColumnType.VarChar:
                    return string.Format("VarChar({0})", column.Lenght);
                case ColumnType.Bool:
                    return "BOOL";
                case ColumnType.DateTime:
                    return "DATETIME";
                case ColumnType.Int64:
                    return "INT64";
                case ColumnType.Int:
                    return string.Format("INT({0})", column.Lenght);
                case ColumnType.Integer:
                    return "INTEGER";
                case ColumnType.NvarChar:
                    return string.Format("NVARCHAR({0})", column.Lenght);
                case ColumnType.Char:
                    return string.Format("CHAR({0})", column.Lenght);
                // Types not listed here return null, which string.Format writes as empty text, so
                // the type is left out of the SQL.
                default:
                    return null;
            }
        }
    }
}
