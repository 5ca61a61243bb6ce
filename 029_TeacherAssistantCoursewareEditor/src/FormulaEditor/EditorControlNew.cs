using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.FormulaEditor
{
    /// <summary>
    /// 画布上的公式元素：包着一个公式输入框，EditorNew为当前正在编辑的公式
    /// </summary>
    public class EditorControlNew : UserControl
    {
        /// <summary>
        /// 当前选中的公式，公式工具栏的命令作用于它
        /// </summary>
        public static EditorControlNew EditorNew { get; set; }

        public EditorControl Editor { get; private set; }

        /// <summary>
        /// 画布上承载此公式的元素（DesignerItem）
        /// </summary>
        public FrameworkElement CurrentItem
        {
            get { return Parent as FrameworkElement ?? this; }
        }

        public EditorControlNew()
        {
            Editor = new EditorControl();
            Content = Editor;
        }
    }
}
