namespace TeacherAssistant.CoursewareEditor.DAL
{
    /// <summary>
    /// 表列
    /// </summary>
    public class Column
    {
        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 类型
        /// </summary>
        public ColumnType ColumnType { get; private set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Lenght { get; set; }

        /// <summary>
        /// 小数点后
        /// </summary>
        public int Point { get; set; }

        /// <summary>
        /// 可空
        /// </summary>
        public bool IsNullable { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public bool IsEntityKey { get; set; }

        /// <summary>
        /// 是否自增长
        /// </summary>
        public bool IsAutoAdd { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultString { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">列名</param>
        /// <param name="type">类型</param>
        /// <param name="length">长度</param>
        public Column(string name, ColumnType type, int length = 0)
        {
            // Defaults: nullable, no key, no autoincrement, no default text, and length 0 unless
            // given.
            Name = name;
            ColumnType = type;
            Lenght = length;
            IsEntityKey = false;
            // DefaultString is placed into the column definition verbatim, so it must hold the
            // full clause text, not just a value.
            IsNullable = true;
            Point = 0;
            DefaultString = "";
            IsAutoAdd = false;
        }
    }
}
