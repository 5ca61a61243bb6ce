using System.Windows.Controls;
using System.Windows.Input;

namespace TeacherAssistant.CoursewareEditor.FormulaEditor.Utils
{
    public static class TabControlHelper
    {
        /// <summary>
        /// 点击属性页的标签后把焦点还给当前公式，格式命令仍作用于公式中的选中内容
        /// （TabItem的可视树只含标签头，页内容由TabControl另行显示）
        /// </summary>
        public static void RegisterClick(TabControl tabControl)
        {
            foreach (object item in tabControl.Items)
            {
                TabItem tabItem = item as TabItem;
                if (tabItem != null)
                {
                    tabItem.PreviewMouseLeftButtonUp += TabItem_PreviewMouseLeftButtonUp;
                }
            }
        }

        private static void TabItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (EditorControlNew.EditorNew != null)
            {
                EditorControlNew.EditorNew.Editor.Focus();
            }
        }
    }
}
