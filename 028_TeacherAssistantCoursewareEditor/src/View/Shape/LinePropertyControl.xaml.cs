/*
 * Property panel for a line shape. Assigning a LineDataModel makes it the DataContext and sets the
 * width and dash-style combo boxes from it, and the selection handlers write the user's choices
 * back to the model. Dash style is stored on the model as a two-number dash array, and
 * GetShapeBorderType turns the gap value of that array back into a combo index. Dash-style changes
 * are pushed onto the courseware's undo list before they are applied, while width changes are
 * written directly. The IsLoading flag stops the combo updates made inside LineVM from being
 * handled as user edits.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.Model.Line;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.Shape
{
    /// <summary>
    /// LinePropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class LinePropertyControl : UserControl, INotifyPropertyChanged
    {
        private Visibility showElementVisibility;

        /// <summary>
        /// 控制旋转控件是否可见
        /// </summary>
        public Visibility ShowElementVisibility
        {
            get { return showElementVisibility; }
            set
            {
                showElementVisibility = value;
                // Passed on to the arrange control so its rotate element follows this setting; no
                // change notification is raised.
                ShapeArrangeControl.RoateVisiable = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变化通知
        /// </summary>
        /// <param name="property"></param>
        protected void Notify(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        private StyleTemplateViewModel _styleTempVM;
        public StyleTemplateViewModel StyleTempVM
        {
            get { return _styleTempVM; }
            set
            {
                _styleTempVM = value;
            }
        }
        private LineDataModel lineVM;
        public TeacherAssistant.CoursewareEditor.Model.Line.LineDataModel LineVM
        {
            get { return lineVM; }
            set
            {
                // A null model is ignored, so the panel keeps showing the previous line.
                if(value==null)
                {
                  return;   
                }
                this.DataContext = value;
                lineVM = value;
                // Selects the width item whose Tag text equals the model's thickness text; if none
                // matches, the current selection is left as it is.
                foreach (ComboBoxItem item in LineWidth.Items)
                {
                    if (item.Tag.ToString() == LineVM.LineStrokeThickness.ToString())
                    {
                        item.IsSelected = true;
                    }
                }

                //加载
                IsLoading = true;
                // The second number of the dash array (the gap) identifies the style, e.g. [4,4]
                // gives "4", which maps to combo index 2.
                if (LineVM.LineStrokeDashArray == null)
                {
                    cbColorType.SelectedIndex = 0;//实线
                }
                else
                {
                    cbColorType.SelectedIndex = GetShapeBorderType(LineVM.LineStrokeDashArray[1].ToString());
                }
                Notify("LineVM");
                IsLoading = false;
            }
        }
        /// <summary>
        /// True while LineVM is setting the combo boxes from the model, so
        /// BorderType_SelectionChanged neither records an undo step nor rewrites the dash array.
        /// </summary>
        bool IsLoading;
        /// <summary>
        /// May be null, in which case dash-style changes are applied without an undo entry.
        /// </summary>
        Courseware Course;

        public LinePropertyControl(Courseware course)
        {
            this.InitializeComponent();
            Course = course;
            // The opacity and colour child controls are given the same courseware instance.
            this.OpacityInteger.Course = course;
            this.selectedColor.Course = course;

            StyleTempVM = new StyleTemplateViewModel(templeteControl.StylesItemType);
            templeteControl.DataContext = StyleTempVM;
        }

        private void BorderWidth_Selected(object sender, RoutedEventArgs e)
        {
            if (this.LineVM != null)
            {
                ComboBox cbx = sender as ComboBox;
                ComboBoxItem stackItem = cbx.SelectedItem as ComboBoxItem;
                // Width changes go straight to the model with no undo entry; the item's Tag must
                // convert to a number.
                this.LineVM.LineStrokeThickness = System.Convert.ToDouble(stackItem.Tag);
            }
        }

        private void BorderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoading)
            {
                return;
            }
            if (this.LineVM != null)
            {
                ComboBox cbx = sender as ComboBox;
                StackPanel stackItem = cbx.SelectedItem as StackPanel;

                DoubleCollection strokes = new DoubleCollection();
                // ToolTip holds a 1-based style code, one more than the combo index that
                // GetShapeBorderType returns; an unknown code leaves the dash array empty and the
                // cap unchanged.
                switch (stackItem.ToolTip.ToString())
                {
                    case "1":  //实线
                        strokes.Add(2);
                        strokes.Add(0);//设置为0是为了让线能形成实线
                        LineVM.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "2":  //2个长度代表虚实部分 ., 如虚线=适线长度+空白处长度 自己代表定义 推荐长2 空2 再往下依次加1
                        strokes.Add(2);
                        strokes.Add(2);
                        LineVM.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "3":
                        strokes.Add(4);
                        strokes.Add(4);
                        LineVM.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "4":
                        strokes.Add(9);
                        strokes.Add(9);
                        LineVM.LineStrokeDashCap = PenLineCap.Flat;
                        break;
                    case "5":
                        // A zero-length dash with a round cap draws each dash as a dot, spaced
                        // three stroke thicknesses apart.
                        strokes.Add(0);
                        strokes.Add(3);
                        LineVM.LineStrokeDashCap = PenLineCap.Round;
                        break;
                }
                if (Course != null)
                {
                    // The old code is read before the new array is assigned, so the undo entry
                    // holds the previous style, e.g. an old [9,9] gives index 3 and is stored as
                    // "4".
                    string olderBorderType = string.Empty;
                    if (LineVM.LineStrokeDashArray == null)
                    {
                        olderBorderType = "1";
                    }
                    else
                    {
                        olderBorderType = (GetShapeBorderType(LineVM.LineStrokeDashArray[1].ToString()) +1 ).ToString();
                    }
                    var value=new LineBorderType()
                        {
                            LineModel = this.LineVM,
                            OldBorderType = olderBorderType,
                            NewBorderType = stackItem.ToolTip.ToString()
                        };
                    Course.UndoRedo.PushActionUndoActionList(value);
                }
                LineVM.LineStrokeDashArray = strokes;
            }
        }


        /// <summary>
        /// Maps a dash array's gap value to the dash-style combo index: 2 to 1, 4 to 2, 9 to 3, 3
        /// to 4 (dotted); anything else, including the 0 gap of a solid line, gives 0.
        /// </summary>
        private int GetShapeBorderType(string flag)
        {
            int refType = 0;
            switch (flag)
            {
                case "2":
                    refType = 1;
                    break;
                case "4":
                    refType = 2;
                    break;
                case "9":
                    refType = 3;
                    break;
                case "3":
                    refType = 4;
                    break;
                default:
                    refType = 0;
                    break;
            }
            return refType;
        }
    }
}
