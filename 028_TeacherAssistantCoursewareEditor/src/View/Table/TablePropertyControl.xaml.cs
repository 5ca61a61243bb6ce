/*
 * Edits a table's border style, cell merge and split, and size through a TableDataModel that is
 * assigned to tableVM from outside. Both border width and border style choices end in the style
 * handler, which builds a dash collection and assigns it to the model. Merge and split are passed
 * on by setting SplitOrMergeCell. Width and height changes find the first selected designer item
 * on the current page's canvas and move it back when it lies outside fixed bounds, reaching the
 * courseware through the color picker's Course set in the constructor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model.Table;
using TeacherAssistant.CoursewareEditor.PageManager;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.Table
{
    /// <summary>
    /// TablePropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class TablePropertyControl : UserControl
    {
        public TableDataModel tableVM { get; set; }

        Visibility showElementVisibility;

        /// <summary>
        /// Setting it also forwards the value to the arrangement control's RoateVisiable.
        /// </summary>
        public Visibility ShowElementVisibility
        {
            get { return showElementVisibility; }
            set
            {
                showElementVisibility = value;
                ctrlArrangementControl.RoateVisiable = value;
            }
        }

        public TablePropertyControl(Courseware course)
        {
            InitializeComponent();
            selectedColor.Course = course;
            // Looks up borderAlignment in the font control's name scope and shows it only when it
            // is found.
            Border border = (Border)ctrlFontControl.FindName("borderAlignment");
            if (border != null)
            {
                border.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Restores the color picker to the model's last background and border colors; a brush that
        /// is not a SolidColorBrush is passed on as null.
        /// </summary>
        public void tableVM_OnResetSelectedColorControl(object sender, EventArgs e)
        {
            TableDataModel tableDataModel = sender as TableDataModel;
            var bgBrush = tableDataModel.LastBgColor as SolidColorBrush;
            var borderBrush = tableDataModel.LastBorderColor as SolidColorBrush;
            selectedColor.ResetCurrentSelectedColor(bgBrush, borderBrush);
        }
        /// <summary>
        /// 边线宽度改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BorderWidth_Selected(object sender, RoutedEventArgs e)
        {
            // Reapplies the current style by calling the style handler with null event args, which
            // works because that handler never reads them; nothing happens while no style is
            // selected.
            if (cbColorType.SelectedItem != null)
            {
                BorderType_SelectionChanged(cbColorType, null);
            }
        }
        /// <summary>
        /// 边线样式改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BorderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tableVM != null)
            {
                ComboBox combobox = sender as ComboBox;
                StackPanel panel = combobox.SelectedItem as StackPanel;

                // Flag 1 leaves the collection empty for a solid line, and so does an unknown
                // flag; the others repeat one dash/gap pair twice, e.g. flag 3 gives 1,3,1,3.
                var doubleSource = new DoubleCollection();
                //panel.ToolTip为边线类型区分flag
                switch (panel.ToolTip.ToString())
                {
                    case "1"://实线
                        break;
                    case "2":
                        doubleSource.Add(1);
                        doubleSource.Add(2);
                        doubleSource.Add(1);
                        doubleSource.Add(2);
                        break;
                    case "3":
                        doubleSource.Add(1);
                        doubleSource.Add(3);
                        doubleSource.Add(1);
                        doubleSource.Add(3);
                        break;
                    case "4":
                        doubleSource.Add(3);
                        doubleSource.Add(7);
                        doubleSource.Add(3);
                        doubleSource.Add(7);
                        break;
                    case "5":
                        doubleSource.Add(0);
                        doubleSource.Add(2);
                        doubleSource.Add(0);
                        doubleSource.Add(2);
                        break;
                    default:
                        break;
                }
                tableVM.DoubleCollection = doubleSource;
            }
        }

        /// <summary>
        /// 合并单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MergeCell(object sender, RoutedEventArgs e)
        {
            if (tableVM != null)
            {
                // This control only writes the code: 0 here for merge, 1 in SplitCell for split.
                tableVM.SplitOrMergeCell = 0;//合并后需要重画底色
            }
        }
        /// <summary>
        /// 拆分单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SplitCell(object sender, RoutedEventArgs e)
        {
            if (tableVM != null)
            {
                tableVM.SplitOrMergeCell = 1;
            }
        }

        /// <summary>
        /// Stops typing in the row and column count boxes; SetTXTDisabled has the same effect.
        /// </summary>
        public void SetIntCtlDisabled()
        {
            RowIntCtl.txtValue.IsEnabled = false;
            ColumnIntCtl.txtValue.IsEnabled = false;
        }

        /// <summary>
        /// 宽度改变，检查元素位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableWidth_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Needs a canvas and a selection; only the first DesignerItem in the selection is
            // checked, and only horizontally.
            DesignerCanvas designerCanvas = selectedColor.Course.CurrentPage.DesingerCanvas;
            if (designerCanvas != null && designerCanvas.SelectionService.CurrentSelection != null)
            {
                if (designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList().Count != 0)
                {
                    DesignerItem item = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList()[0];
                    CheckItemHorizontal(item);
                }
            }
        }
        /// <summary>
        /// 高度改变，检查元素位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableHeight_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            // Same lookup as the width handler, but the check is vertical.
            DesignerCanvas designerCanvas = selectedColor.Course.CurrentPage.DesingerCanvas;
            if (designerCanvas != null && designerCanvas.SelectionService.CurrentSelection != null)
            {
                if (designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList().Count != 0)
                {
                    DesignerItem item = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>().ToList()[0];
                    CheckItemVertical(item);
                }
            }
        }

        /// <summary>
        /// Both checks use the left value read before any move: left 1100 is reset to 1020, and
        /// left -300 with width 200 gives -100, so it is reset to 0. An unset left is NaN, which
        /// fails both comparisons and moves nothing.
        /// </summary>
        private void CheckItemHorizontal(DesignerItem item)
        {
            var left = Canvas.GetLeft(item);
            if (left > 1024)
            {
                Canvas.SetLeft(item, 1020);
            }
            if (left + item.Width < 0)
            {
                Canvas.SetLeft(item, 0);
            }
        }

        /// <summary>
        /// Same rule applied vertically: top 800 becomes 760, and top -300 with height 100 becomes
        /// 0.
        /// </summary>
        private void CheckItemVertical(DesignerItem item)
        {

            var top = Canvas.GetTop(item);
            if (top > 768)
            {
                Canvas.SetTop(item, 760);
            }
            if (top + item.Height < 0)
            {
                Canvas.SetTop(item, 0);
            }
        }
        /// <summary>
        /// Disables the same two text boxes as SetIntCtlDisabled, with the column box first.
        /// </summary>
        public void SetTXTDisabled()
        {
            ColumnIntCtl.txtValue.IsEnabled = false;
            RowIntCtl.txtValue.IsEnabled = false;
        }
    }





}
