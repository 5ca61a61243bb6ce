global using TeacherAssistant.CoursewareEditor.DAL;
using System;

namespace Quanevel.Common.ManageMyResource
{
    /// <summary>
    /// 实体对应的表名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableOrmAttribute : Attribute
    {
        public string Name { get; private set; }

        public TableOrmAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// 属性对应的列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FileOrmAttribute : Attribute
    {
        public ColumnType ColumnType { get; private set; }

        public int Lenght { get; set; }

        public bool IsEntityKey { get; set; }

        public bool IsNullable { get; set; }

        public FileOrmAttribute(ColumnType columnType)
        {
            ColumnType = columnType;
            IsNullable = true;
        }
    }
}
