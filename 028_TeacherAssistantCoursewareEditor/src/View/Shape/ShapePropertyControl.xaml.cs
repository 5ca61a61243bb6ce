/*
 * Edits a selected shape's stroke through its CommonShapeDataModel. Assigning the model binds it
 * as DataContext and copies its thickness and dash pattern into the width and style combo boxes,
 * and the selection handlers write the user's choices back to the model. A style change is
 * recorded on the courseware's undo stack before the new dash array is applied. IsLoading is
 * raised while the style combo is set from the model, so its handler does not treat that as a user
 * edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Shape;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.Shape
{
    /// <summary>
    /// ShapePropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShapePropertyControl : UserControl
    {
        /// <summary>
        /// Created in the constructor from the template control's item type and bound to that
        /// control; the setter only stores it.
        /// </summary>
        private StyleTemplateViewModel _styleTempVM;
        public StyleTemplateViewModel StyleTempVM
        {
            get { return _styleTempVM; }
            set
            {
                _styleTempVM = value;
            }
        }
        private CommonShapeDataModel commonShapeVM;
        /// <summary>
        /// Assigning null is ignored, so the previously bound model stays in place.
        /// </summary>
        public CommonShapeDataModel CommonShapeVM
        {
            get { return commonShapeVM; }
            set
            {
                if (value == null)
                {
                    return;
                }
                else
                {
                    commonShapeVM = value;
                    this.DataContext = value;
                    // Selects each width item whose Tag text equals the thickness text, e.g.
                    // thickness 2 matches an item tagged "2"; with no match the selection is left
                    // as it was.
                    foreach (var item in ShapeWidth.Items)
                    {
                        if ((item as ComboBoxItem).Tag.ToString() == commonShapeVM.ShapeStrokeThickness.ToString())
                        {
                            (item as ComboBoxItem).IsSelected = true;//设定默认选中值
                        }
                    }
                    this.IsLoading = true;//用于防止初始时逻辑执行
                    // A null dash array counts as the first (solid) style; otherwise the second
                    // dash value picks the index, e.g. {4,4} gives index 2.
                    if (commonShapeVM.ShapeStrokeDashArray == null)
                    {
                        cbColorType.SelectedIndex = 0;
                    }
                    else
                    {
                        cbColorType.SelectedIndex = GetShapeBorderType(commonShapeVM.ShapeStrokeDashArray[1].ToString());
                    }
                    this.IsLoading = false;
                }
            }
        }
        /// <summary>
        /// 边线颜色
        /// </summary>
        private Color mBordercolor = Color.FromRgb(0, 0, 0);

        bool IsLoading;//初始化图形渲染阶段
        Courseware Course;
        public ShapePropertyControl(Courseware course)
        {
            InitializeComponent();
            Course = course;
            OpacityInteger.Course = course;
            selectedColor.Course = course;
            StyleTempVM = new StyleTemplateViewModel(templeteControl.StylesItemType);
            templeteControl.DataContext = StyleTempVM;
        }
        /// <summary>
        /// 边线宽度改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BorderWidth_Selected(object sender, RoutedEventArgs e)
        {
            // Does nothing until a shape model is assigned; the chosen item's Tag text becomes the
            // stroke thickness.
            if (CommonShapeVM != null)
            {
                ComboBox curr = sender as ComboBox;
                ComboBoxItem currItem = curr.SelectedItem as ComboBoxItem;
                CommonShapeVM.ShapeStrokeThickness = Convert.ToDouble(currItem.Tag);
            }
        }
        /// <summary>
        /// 边线样式改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BorderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoading) return;//用于防止初始时逻辑执行

            if (CommonShapeVM != null)
            {
                ComboBox combobox = sender as ComboBox;
                StackPanel panel = combobox.SelectedItem as StackPanel;

                // Each flag yields a dash/gap pair in stroke-width units: flag 1 (2,0) has no gap,
                // and flag 5 (0,3) uses round caps so the zero-length dashes draw as dots. Any
                // other flag leaves the collection empty and the cap unchanged.
                var doubleSource = new DoubleCollection();
                //panel.ToolTip为边线类型区分flag
                switch (panel.ToolTip.ToString())
                {
                    case "1"://实线
                        doubleSource.Add(2);
                        doubleSource.Add(0);
                        CommonShapeVM.ShapeStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "2":
                        doubleSource.Add(2);
                        doubleSource.Add(2);
                        CommonShapeVM.ShapeStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "3":
                        doubleSource.Add(4);
                        doubleSource.Add(4);
                        CommonShapeVM.ShapeStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "4":
                        doubleSource.Add(9);
                        doubleSource.Add(9);
                        CommonShapeVM.ShapeStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "5":
                        doubleSource.Add(0);
                        doubleSource.Add(3);
                        CommonShapeVM.ShapeStrokeDashCap = PenLineCap.Round;
                        break;
                    default:
                        break;
                }

                // The undo entry is built before the dash array is replaced, so the old style is
                // read from the array still in place; a null array counts as flag "1".
                if (Course != null)
                {
                    string oldType = string.Empty;
                    if (CommonShapeVM.ShapeStrokeDashArray == null)
                    {
                        oldType = "1";
                    }
                    else
                    {
                        // The index plus one gives back the flag, e.g. array {9,9} gives index 3
                        // and old type "4".
                        oldType = (GetShapeBorderType(CommonShapeVM.ShapeStrokeDashArray[1].ToString()) + 1).ToString();
                    }
                    Core.UndoRedoControlAndModel.UndoRedoModelList.CommonShapeBorderType borderTypeChange = new Core.UndoRedoControlAndModel.UndoRedoModelList.CommonShapeBorderType { CommonShapeModel = CommonShapeVM, OldBorderType = oldType, NewBorderType = panel.ToolTip.ToString() };
                    Course.UndoRedo.PushActionUndoActionList(borderTypeChange);
                }


                // Applied after the undo entry; it is also applied when Course is null, and then
                // no undo entry is made.
                CommonShapeVM.ShapeStrokeDashArray = doubleSource;
            }
        }

        /// <summary>
        /// Maps the second dash value to a style combo index: "2" to 1, "4" to 2, "9" to 3, "3" to
        /// 4, and anything else, including the solid pattern's "0", to 0; this works because each
        /// style's second dash value differs.
        /// </summary>
        int GetShapeBorderType(string flag)
        {
            int index = 0;
            switch (flag)
            {
                case "2":
                    index = 1;
                    break;
                case "4":
                    index = 2;
                    break;
                case "9":
                    index = 3;
                    break;
                case "3":
                    index = 4;
                    break;
                default:
                    index = 0;
                    break;
            }

            return index;
        }
    }
}
