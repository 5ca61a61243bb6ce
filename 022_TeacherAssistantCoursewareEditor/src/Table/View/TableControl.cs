using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Table;

namespace TeacherAssistant.CoursewareEditor.BasicElements.Table.View
{
    /// <summary>
    /// 表格元素：Rows x Columns 个可编辑单元格，边框与底色取自 TableDataModel；保存为 Table 节点（每行一个 Row，每格一个 Cell）。
    /// </summary>
    public class TableControl : UserControl, IElementControl
    {
        private readonly Grid _grid = new Grid();
        private readonly List<TextBox> _cells = new List<TextBox>();
        private readonly List<TextBox> _selectedCells = new List<TextBox>();

        public TableDataModel TableVm { get; private set; }

        public DesignerItem DesignerItem { get; set; }

        public DesignerCanvas DesingerCanvas { get; set; }

        /// <summary>
        /// 单元格尺寸是否正在随拖动改变。
        /// </summary>
        public bool IsDgSizeChange { get; set; }

        public TableControl(DesignerCanvas canvas)
            : this(new TableDataModel() { FontModelValue = new FontModel() })
        {
            this.DesingerCanvas = canvas;
        }

        public TableControl(TableDataModel tableDataModel)
        {
            this.TableVm = tableDataModel;
            this.DataContext = tableDataModel;
            this.Content = _grid;
            tableDataModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Rows" || e.PropertyName == "Columns")
                {
                    BuildCells(GetTexts());
                }
                else if (e.PropertyName == "BorderBrushValue" || e.PropertyName == "BorderWidth" || e.PropertyName == "BgColor")
                {
                    _cells.ForEach(ApplyStyle);
                }
            };
            BuildCells(null);
        }

        private void BuildCells(string[][] texts)
        {
            RemoveSelect();
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            _grid.ColumnDefinitions.Clear();
            _cells.Clear();
            for (int r = 0; r < TableVm.Rows; r++)
            {
                _grid.RowDefinitions.Add(new RowDefinition());
            }
            for (int c = 0; c < TableVm.Columns; c++)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            for (int r = 0; r < TableVm.Rows; r++)
            {
                for (int c = 0; c < TableVm.Columns; c++)
                {
                    TextBox cell = new TextBox() { TextWrapping = TextWrapping.Wrap, AcceptsReturn = true, VerticalContentAlignment = VerticalAlignment.Center };
                    if (texts != null && r < texts.Length && c < texts[r].Length)
                    {
                        cell.Text = texts[r][c];
                    }
                    ApplyStyle(cell);
                    cell.GotKeyboardFocus += (s, e) => SelectCell(s as TextBox);
                    Grid.SetRow(cell, r);
                    Grid.SetColumn(cell, c);
                    _grid.Children.Add(cell);
                    _cells.Add(cell);
                }
            }
        }

        private void ApplyStyle(TextBox cell)
        {
            cell.BorderBrush = TableVm.BorderBrushValue;
            cell.BorderThickness = new Thickness(TableVm.BorderWidth / 2);
            cell.Background = TableVm.BgColor;
        }

        private void SelectCell(TextBox cell)
        {
            RemoveSelect();
            CellAdornerHelper.SetHasAdorner(cell, true);
            CellAdornerHelper.SetIsShowAdorner(cell, true);
            _selectedCells.Add(cell);
        }

        private string[][] GetTexts()
        {
            return Enumerable.Range(0, _grid.RowDefinitions.Count)
                .Select(r => _cells.Where(t => Grid.GetRow(t) == r).Select(t => t.Text).ToArray()).ToArray();
        }

        /// <summary>
        /// 清除已选中的单元格
        /// </summary>
        public void RemoveSelect()
        {
            foreach (TextBox cell in _selectedCells)
            {
                CellAdornerHelper.SetIsShowAdorner(cell, false);
            }
            _selectedCells.Clear();
        }

        public void HideAllAdorner()
        {
            foreach (TextBox cell in _cells)
            {
                CellAdornerHelper.SetIsShowAdorner(cell, false);
            }
        }

        public XElement Save(XElement rawitem)
        {
            XElement table = new XElement("Table",
                new XAttribute("Rows", TableVm.Rows),
                new XAttribute("Columns", TableVm.Columns),
                new XAttribute("BorderWidth", TableVm.BorderWidth),
                new XAttribute("BorderColor", TableVm.BorderBrushValue.ToString()),
                new XAttribute("BgColor", TableVm.BgColor.ToString()));
            foreach (string[] row in GetTexts())
            {
                table.Add(new XElement("Row", row.Select(t => new XElement("Cell", t))));
            }
            return table;
        }

        public IElementControl Load(XElement item, bool isEdited = false)
        {
            TableVm.BorderWidth = double.Parse(item.Attribute("BorderWidth").Value);
            TableVm.BorderBrushValue = (Brush)new BrushConverter().ConvertFromString(item.Attribute("BorderColor").Value);
            TableVm.BgColor = (Brush)new BrushConverter().ConvertFromString(item.Attribute("BgColor").Value);
            string[][] texts = item.Elements("Row").Select(r => r.Elements("Cell").Select(c => c.Value).ToArray()).ToArray();
            TableVm.Rows = int.Parse(item.Attribute("Rows").Value);
            TableVm.Columns = int.Parse(item.Attribute("Columns").Value);
            BuildCells(texts);
            return this;
        }
    }
}
