using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.FormulaEditor
{
    /// <summary>
    /// 画布上的公式元素：包着一个公式输入框，EditorNew为当前正在编辑的公式
    /// </summary>
    public class EditorControlNew : UserControl
    {
        /// <summary>
        /// 已加载的公式，关闭编辑器时由ReleaseAllFormula释放
        /// </summary>
        private static readonly List<EditorControlNew> loadedFormulas = new List<EditorControlNew>();

        /// <summary>
        /// 当前选中的公式，公式工具栏的命令作用于它
        /// </summary>
        public static EditorControlNew EditorNew { get; set; }

        public EditorControl Editor { get; private set; }

        public Courseware Course { get; set; }

        public ArrangementModel arrangeVM { get; set; }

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

        /// <summary>
        /// 从保存的公式节点加载：节点的值是公式文档的XAML；放映时只读
        /// </summary>
        public object Load(XElement formulaXml, bool isPresent)
        {
            if (formulaXml != null && !string.IsNullOrEmpty(formulaXml.Value))
            {
                try
                {
                    Editor.Document = BasicElements.Common.XamlContentReader.ParseFlowDocument(formulaXml.Value) ?? Editor.Document;
                }
                catch (XamlParseException ex)
                {
                    CommonUtils.Logger.Log.Error("加载数学公式失败", ex);
                }
            }
            Editor.IsReadOnly = isPresent;
            lock (loadedFormulas)
            {
                loadedFormulas.Add(this);
            }
            return this;
        }

        /// <summary>
        /// 课件加载时按反射调用的入口：CoursewareLoad keeps one instance and calls it for every
        /// formula, so each call builds a control of its own
        /// </summary>
        public object LoadNew(XElement formulaXml, bool isPresent, Courseware course)
        {
            return new EditorControlNew { Course = course }.Load(formulaXml, isPresent);
        }

        /// <summary>
        /// 释放所有已加载的公式
        /// </summary>
        public static void ReleaseAllFormula()
        {
            lock (loadedFormulas)
            {
                foreach (var formula in loadedFormulas)
                {
                    formula.Course = null;
                    formula.arrangeVM = null;
                }
                loadedFormulas.Clear();
            }
            EditorNew = null;
        }
    }
}
