/*
 * Shows a set of style templates as pages laid side by side in gridContainer, and slides between
 * them by animating the X value of the container's first render transform by 230 units per page.
 * Every page change goes through the SelectIndex setter, which moves the container by the gap
 * between the old and new page, updates the page bar and then stores the new index. sumX keeps the
 * running offset, so each animation starts where the last one ended. Clicks on the arrows or page
 * dots animate the move, while the public selection methods turn animation off and jump at once.
 * GetTempleteList and CancelSelect read the radio button inside each StylesItemControl to find or
 * clear the chosen style.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

#endregion

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty
{
    public partial class StyleTemplateControl : UserControl
    {
        public StyleTemplateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Animation length in milliseconds; the SelectIndex setter sets it to 500 or 0 just before
        /// each move reads it.
        /// </summary>
        private double storyboardtime;
        /// <summary>
        /// Total X offset applied to gridContainer so far; each move animates from this value and
        /// then adds to it, so it must stay in step with the transform.
        /// </summary>
        private double sumX;
        /// <summary>
        /// Replaced by a new Storyboard on every move.
        /// </summary>
        private Storyboard storyboard;

        /// <summary>
        /// 动画演示与非演示
        /// </summary>
        public bool IsOpenStoryboard = true;

        private int _selectIndex;

        public int SelectIndex
        {
            //selectIndex 代表样式的页面  gridContainer 子元素为多个页面
            //页面中含有 stylesItemControl 子元素 
            get { return _selectIndex; }
            // Order matters: storyboardtime must be set before MoveTranslate builds the animation,
            // and the old _selectIndex is needed to work out the offset, so the field is updated
            // last. Going from page 0 to page 2 gives an offset of -2, so the container slides 460
            // units left.
            set
            {
                if (IsOpenStoryboard)
                {
                    storyboardtime = 500;
                }
                else
                {
                    storyboardtime = 0;
                }
                MoveTranslate(_selectIndex - value);
                pageBar.SelectPage(value);

                _selectIndex = value;
            }
        }

        /// <summary>
        /// 页面Bar圆点的点击事件
        /// 点击之后样式集会滚动到该页面上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pageBar_EllipseClick(object sender, EventArgs e)
        {
            IsOpenStoryboard = true;
            // Each page dot carries its page number in Tag; a Tag that is not an integer string
            // makes Parse throw.
            int P_index = Int32.Parse((sender as Ellipse).Tag.ToString());
            SelectIndex = P_index;
        }



        /// <summary>
        /// 页面滚动动画
        /// </summary>
        /// <param name="dFrom"></param>
        /// <param name="dTo"></param>
        private void CreateStoryboardXTranslate(double dFrom, double dTo)
        {
            storyboard = new Storyboard();

            DoubleAnimation Translate = new DoubleAnimation();
            Translate.From = dFrom;
            Translate.To = dTo;
            Translate.Duration = new Duration(TimeSpan.FromMilliseconds(storyboardtime));

            storyboard.Children.Add(Translate);
            // The target is found by name, so the storyboard must be begun with this control as
            // the name scope, as MoveTranslate does.
            Storyboard.SetTargetName(Translate, gridContainer.Name);
            // Assumes that gridContainer's RenderTransform is a TransformGroup whose first child
            // is a TranslateTransform.
            Storyboard.SetTargetProperty(Translate,
                                         new PropertyPath(
                                             "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)"));
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsOpenStoryboard = true;
            // Steps back one page and does nothing on the first page.
            if (SelectIndex > 0)
            {
                SelectIndex -= 1;
            }
        }

        private void Image_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            IsOpenStoryboard = true;
            // Steps forward one page; the last valid index is one less than the number of pages.
            if (SelectIndex < gridContainer.Children.Count-1)
            {
                SelectIndex += 1;
            }
        }

        //每个offset偏移量位230
        private void MoveTranslate(int offset)
        {
            //根据offset计算出translate的偏移量  offset
            double sum = 230 * offset;

            // Starting from sumX rather than the transform's live value means a move begun
            // mid-animation first jumps to the previous target.
            CreateStoryboardXTranslate(sumX, sumX + sum);//创建动画

            sumX += sum;

            storyboard.Begin(this);
        }

        /// <summary>
        /// DataContext改变时 初始化样式集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StyleTemplate_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a StyleTemplateViewModel builds the pages; any other DataContext, or null,
            // leaves the grid as it is.
            if (e.NewValue is StyleTemplateViewModel)
            {
                (e.NewValue as StyleTemplateViewModel).InitGridData(this);
            }
        }

        /// <summary>
        /// Registered without metadata, so its default is the enum's default value.
        /// </summary>
        public static readonly DependencyProperty StyleTypeDependencyProperty = DependencyProperty.Register(
            "StylesItemType", typeof (DesignerItemType), typeof (StyleTemplateControl));

        /// <summary>
        /// 需要展示的样式类型
        /// </summary>
        public DesignerItemType StylesItemType
        {
            get { return (DesignerItemType)GetValue(StyleTypeDependencyProperty); }
            set { SetValue(StyleTypeDependencyProperty, value); }
        }

        public static readonly DependencyProperty BorderVisibilityProperty = DependencyProperty.Register(
            "BorderVisibility", typeof(Visibility), typeof(StyleTemplateControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 样式集显示状态
        /// </summary>
        public Visibility BorderVisibility
        {
            get { return (Visibility)GetValue(BorderVisibilityProperty); }
            set { SetValue(BorderVisibilityProperty, value); }
        }

        /// <summary>
        /// 选中某页面的某个样式
        /// </summary>
        /// <param name="numberInOnePage"></param>
        /// <param name="index"></param>
        public void SetSelectIndex(int numberInOnePage,int index)
        {
            // Selection from code jumps without animation; the flag stays false until a user click
            // sets it again.
            IsOpenStoryboard = false;
            if (index > 0)
            {
                // index counts from 1. With numberInOnePage 4 and index 6, the page is 6 / 5 = 1
                // and itemIndex is 6 - 4 = 2, so the second item on page 1 gets checked.
                SelectIndex = index / (numberInOnePage+1);
                UniformGrid stylesPage = gridContainer.Children[SelectIndex] as UniformGrid;
                int itemIndex = index - SelectIndex * 4;
                // An itemIndex outside 1 to the page's item count, like an index of 0 or less,
                // clears the selection instead.
                if (itemIndex > 0 && itemIndex < stylesPage.Children.Count+1)
                {
                    var item = stylesPage.Children[itemIndex-1] as StylesItemControl;
                    var rb = item.Content as RadioButton;
                    rb.IsChecked = true;
                }
                else
                {
                    CancelSelect();
                }
            }
            else
            {
                CancelSelect();
            }
           
        }

        /// <summary>
        /// 调整颜色面板主题展示样式集
        /// </summary>
        /// <param name="model"></param>
        public void SetSelectIndex(ITempleteInPropertyGrid model)
        {
            // The model is given one dictionary per page and returns a page index, or a negative
            // number when nothing matches.
            var index = model.SetTempleteCheck(GetTempleteList());
            if (index >= 0)
            {
                IsOpenStoryboard = false;
                SelectIndex = index;
            }
            else
            {
                CancelSelect();
            }
        }


        /// <summary>
        /// 获取从UniformGrid中获取StylesItemModel的列表，
        /// 用于在ObjectColor中根据模板找到的位置
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<StylesItemModel, RadioButton>> GetTempleteList()
        {
            var liststyles = new List<Dictionary<StylesItemModel, RadioButton>>();

            // Pages are added in child order, so a list position equals its page index; children
            // that are not UniformGrid are skipped and add no entry.
            foreach (var child in gridContainer.Children)
            {
                if (child is UniformGrid)
                {
                    var dicOfPage = new Dictionary<StylesItemModel, RadioButton>();
                    foreach (var grandchild in (child as UniformGrid).Children)
                    {
                        // Items whose content is not a RadioButton, or whose Tag holds no
                        // StylesItemViewModel, are left out.
                        if (grandchild is StylesItemControl)
                        {
                            var rb = (grandchild as StylesItemControl).Content as RadioButton;
                            if (rb != null)
                            {
                                var vm = rb.Tag as StylesItemViewModel;
                                if (vm != null)
                                {
                                    // Add throws if the same StylesItemModel appears twice on one
                                    // page.
                                    dicOfPage.Add(vm.StylesItemModel, rb);
                                }
                            }
                        }

                    }
                    liststyles.Add(dicOfPage);
                }
            }
            return liststyles;
        }

        /// <summary>
        /// 取消选中样式
        /// </summary>
        public void CancelSelect()
        {
            IsOpenStoryboard = false;
            SelectIndex = 0;
            // Needs at least one page in gridContainer, since index 0 is read without a check.
            var stylesPage = gridContainer.Children[SelectIndex] as UniformGrid;
            if (stylesPage.Children.Count > 0)
            {
                var item = stylesPage.Children[0] as StylesItemControl;
                var rb = item.Content as RadioButton;
                // Checking and then unchecking the first button clears whichever radio button
                // grouped with it was checked, so none is left selected.
                rb.IsChecked = true;  //将其选中
                rb.IsChecked = false; //取消选中

            }
        }
        /// <summary>
        /// 设置是否可以进行左右翻页操作，其中右面有一个pageBar来显示页数和当前页
        /// </summary>
        /// <param name="canFlip"></param>
        public void SetCanFlip(bool canFlip)
        {
            // The arrows and the page bar are shown or hidden together.
            LeftArrow.Visibility = canFlip ? Visibility.Visible : Visibility.Collapsed;
            RightArrow.Visibility = canFlip ? Visibility.Visible : Visibility.Collapsed;

            pageBar.Visibility = canFlip ? Visibility.Visible : Visibility.Collapsed;


        }
    }
}
