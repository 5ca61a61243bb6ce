using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Model.Line;
using TeacherAssistant.CoursewareEditor.Model.Shape;
using TeacherAssistant.CoursewareEditor.Model.Table;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 填充色和线条色选择：选出的颜色写到所绑定的图形、线条或表格模型上，填充色另以事件通知（页面背景用）
    /// </summary>
    public class SelectedColorControl : UserControl
    {
        public delegate void SelectColorDelegate(object color);

        /// <summary>
        /// 选择了填充颜色
        /// </summary>
        public event SelectColorDelegate SelectCommonColorValueChanged;

        private readonly Border _fillSwatch = new Border { Width = 40, Height = 16, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        private readonly Border _lineSwatch = new Border { Width = 40, Height = 16, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };

        public Courseware Course { get; set; }

        public SelectedColorControl()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(CreateColorRow("填充颜色", _fillSwatch, true));
            panel.Children.Add(CreateColorRow("线条颜色", _lineSwatch, false));
            Content = panel;
        }

        /// <summary>
        /// 显示当前的填充色和线条色
        /// </summary>
        public void ResetCurrentSelectedColor(SolidColorBrush bgBrush, SolidColorBrush borderBrush)
        {
            _fillSwatch.Background = bgBrush;
            _lineSwatch.Background = borderBrush;
        }

        private StackPanel CreateColorRow(string title, Border swatch, bool isFill)
        {
            ColorPicker picker = new ColorPicker();
            Popup popup = new Popup { Child = picker, StaysOpen = false, Placement = PlacementMode.Bottom };
            Button button = new Button { Content = swatch, Margin = new Thickness(4, 0, 0, 0) };
            popup.PlacementTarget = button;
            button.Click += (s, e) => popup.IsOpen = true;
            picker.ColorButtonClick += (s, e) =>
            {
                popup.IsOpen = false;
                ApplyColor(picker.SelectedColor, isFill);
            };
            picker.MoreColorButtonClick += (s, e) =>
            {
                popup.IsOpen = false;
                ScreenColorPicker.ColorPickerWindow window = new ScreenColorPicker.ColorPickerWindow();
                SolidColorBrush current = swatch.Background as SolidColorBrush;
                if (current != null)
                {
                    window.SelectedColor = current.Color;
                }
                if (window.ShowDialog() == true)
                {
                    ApplyColor(new SolidColorBrush(window.SelectedColor), isFill);
                }
            };
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 2, 0, 2) };
            row.Children.Add(new TextBlock { Text = title, VerticalAlignment = VerticalAlignment.Center });
            row.Children.Add(button);
            row.Children.Add(popup);
            return row;
        }

        private void ApplyColor(Brush brush, bool isFill)
        {
            (isFill ? _fillSwatch : _lineSwatch).Background = brush;
            CommonShapeDataModel shape = DataContext as CommonShapeDataModel;
            TableDataModel table = DataContext as TableDataModel;
            LineDataModel line = DataContext as LineDataModel;
            if (line != null && !isFill)
            {
                line.LineStroke = brush;
            }
            else if (shape != null)
            {
                if (isFill)
                {
                    shape.ShapeFill = brush;
                }
                else
                {
                    shape.ShapeStroke = brush;
                }
            }
            else if (table != null)
            {
                if (isFill)
                {
                    table.BgColor = brush;
                }
                else
                {
                    table.BorderBrushValue = brush;
                    table.BorderColorValue = brush as SolidColorBrush;
                }
            }
            if (isFill && SelectCommonColorValueChanged != null)
            {
                SelectCommonColorValueChanged(brush);
            }
        }
    }
}
