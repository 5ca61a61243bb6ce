using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    /// <summary>
    /// 样式集的页数条：每页一个圆点，当前页高亮，点击圆点翻到该页
    /// </summary>
    public class PageBar : UserControl
    {
        private readonly StackPanel _panel = new StackPanel { Orientation = Orientation.Horizontal };

        /// <summary>
        /// 圆点点击事件，sender为圆点（Tag为页号）
        /// </summary>
        public event EventHandler EllipseClick;

        public PageBar()
        {
            Content = _panel;
        }

        /// <summary>
        /// 建立count个圆点
        /// </summary>
        public void CreatePageEllipse(int count)
        {
            _panel.Children.Clear();
            for (int i = 0; i < count; i++)
            {
                Ellipse ellipse = new Ellipse
                {
                    Width = 8,
                    Height = 8,
                    Margin = new Thickness(3, 0, 3, 0),
                    Fill = Brushes.LightGray,
                    Cursor = Cursors.Hand,
                    Tag = i
                };
                ellipse.MouseLeftButtonDown += Ellipse_MouseLeftButtonDown;
                _panel.Children.Add(ellipse);
            }
        }

        /// <summary>
        /// 高亮第index页的圆点
        /// </summary>
        public void SelectPage(int index)
        {
            for (int i = 0; i < _panel.Children.Count; i++)
            {
                (_panel.Children[i] as Ellipse).Fill = i == index ? Brushes.DodgerBlue : Brushes.LightGray;
            }
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (EllipseClick != null)
            {
                EllipseClick(sender, e);
            }
        }
    }
}
