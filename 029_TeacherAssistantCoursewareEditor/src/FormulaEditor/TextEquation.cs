using System;
using System.ComponentModel;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.FormulaEditor
{
    /// <summary>
    /// 公式输入的当前格式（字体、粗斜下划线、颜色、对齐、学科模式），改变时发出InputPropertyChanged
    /// </summary>
    public static class TextEquation
    {
        private static string _fontType = "Georgia";
        private static bool _inputBold;
        private static bool _inputItalic;
        private static bool _inputUnderline;

        public static event PropertyChangedEventHandler InputPropertyChanged;

        /// <summary>
        /// 对齐方式：1左、2中、3右；改变后调用action
        /// </summary>
        public static int selectAlign = 1;

        public static Action action;

        public static bool IsChe { get; set; }

        public static bool IsPhy { get; set; }

        public static SolidColorBrush TextBrushCurrent { get; set; }

        public static string FontType
        {
            get { return _fontType; }
            set { _fontType = value; Notify("FontType"); }
        }

        public static bool InputBold
        {
            get { return _inputBold; }
            set { _inputBold = value; Notify("InputBold"); }
        }

        public static bool InputItalic
        {
            get { return _inputItalic; }
            set { _inputItalic = value; Notify("InputItalic"); }
        }

        public static bool InputUnderline
        {
            get { return _inputUnderline; }
            set { _inputUnderline = value; Notify("InputUnderline"); }
        }

        private static void Notify(string propertyName)
        {
            if (InputPropertyChanged != null)
            {
                InputPropertyChanged(null, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
