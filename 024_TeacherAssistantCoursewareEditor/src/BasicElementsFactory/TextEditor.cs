/*
 * Creates rich-text items on the design canvas and fills the shared rich-text property panel when
 * one is selected. InitControl clears the current selection, creates a 400×48 RTBText item with a
 * fresh RTBTextDataModel tied to the course, and adds that item to the selection. InitProperty
 * binds the panel's font, arrangement, style, animation and newer animation tabs by index to the
 * item's data model and RichTextBox. The static ParentItem records the item that was bound last so
 * that the static SelectStylesTemplate callback knows which item to restyle.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.RichEditorBox.View;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.RichEditorBox;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    /// <summary>
    /// 文本
    /// </summary>
    public class TextEditor : ElementBase
    {
        /// <summary>
        /// Static and shared by every TextEditor instance; the last item bound by InitProperty is
        /// the one that SelectStylesTemplate changes.
        /// </summary>
        private static DesignerItem ParentItem { get; set; }

        public override UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;
            // This is the same cached panel that PlateContent uses, with the same tab layout.
            RTBTextProperty rtbTextProperty = ((PropertyControlCache.GetInstance(Course)).GetControl(DesignerItemType.RTBTextType, Course) as RTBTextProperty);
            TabControl tabControl = rtbTextProperty.Content as TabControl;
            RTBText rtbText = designerItem.Content as RTBText;
            var tmp = rtbText.DataContext as RTBTextDataModel;
            // Items whose RTBText has no RTBTextDataModel get no panel.
            if (tmp != null)
            {
                //设置文本属性
                TextFontControl textFontControl = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                textFontControl.InitIntegerCourse(Course);
                if (!(textFontControl.DataContext is TextFontViewModel))
                {
                    textFontControl.DataContext = new TextFontViewModel();
                }
                TextFontViewModel textFontVM = textFontControl.DataContext as TextFontViewModel;

                // The panel's current font model has both auto-change flags cleared before it is
                // replaced by the item's model below.
                textFontVM.FontModelValueModel.AutoChangeFamily = tmp.TextFontModel.AutoChangeFontSize = false;
                textFontVM.FontModelValueModel.AutoChangeFontSize = tmp.TextFontModel.AutoChangeFontSize = false;
                textFontVM.designerItem = designerItem;

                //这里还有一个属性，就是如果是加载的过程里面，不要自动计算；
                textFontVM.IsAutoCalInfo = true;

                // The font tab edits the RTBText's own TextEditTextBox directly.
                textFontVM.richTextBox = rtbText.TextEditTextBox;

                // The font tab now works on the item's TextFontModel instance instead of a copy.
                textFontVM.FontModelValueModel = tmp.TextFontModel;

                // Only line-height type "4" opens the explicit height panel; any other value
                // leaves ShowHeightSetPanel unchanged.
                if (textFontVM.FontModelValueModel.LineHeightType == "4")
                {
                    textFontVM.ShowHeightSetPanel = true;
                }



                //设置排版属性
                ArrangementControl arrangementControl = ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
                arrangementControl.InitIntegerCourse(Course);
                if (!(arrangementControl.DataContext is ArrangementViewModel))
                {
                    arrangementControl.DataContext = new ArrangementViewModel(Course);
                }
                ArrangementViewModel arrangementVM = arrangementControl.DataContext as ArrangementViewModel;
                arrangementVM.ArrangementModel = designerItem.ItemArrangementModel;
                // Text items use a fixed minimum of 50 for both width and height, whereas plates
                // use the item's MinHeight.
                arrangementVM.ArrangementModel.ItemMinHeight = arrangementVM.ArrangementModel.ItemMinWidth = 50;

                //设置风格
                TextFontStylesControl textFontStylesControl = ((tabControl.Items[2] as TabItem).Content as ScrollViewer).Content as TextFontStylesControl;//风格

                //设置动画
                AnimationControl animationControl = (tabControl.Items[3] as TabItem).Content as AnimationControl;
                if (!(animationControl.DataContext is AnimationViewModel))
                {
                    animationControl.DataContext = new AnimationViewModel(Course);
                }
                AnimationViewModel animatioVM = animationControl.DataContext as AnimationViewModel;
                animatioVM.NameModel = designerItem.ItemAnimationNameModel;
                animatioVM.ItemName = designerItem.ItemName;

                //设置组件风格
                TextFontStylesViewModel textFontStyleVM = textFontStylesControl.DataContext as TextFontStylesViewModel;

                StyleTemplateControl styleTemplateControl = textFontStylesControl.FindName("styleControl") as StyleTemplateControl;
                // Here the selection index is synchronised before the control's DataContext is
                // set, which is the reverse of the order PlateContent uses.
                styleTemplateControl.SetSelectIndex(tmp);
                styleTemplateControl.DataContext = textFontStyleVM.StylesTemplateVM;

                // The static handler is registered, and it reads its target from ParentItem.
                textFontStyleVM.StylesTemplateVM.SelectPageStyle = SelectStylesTemplate;
                textFontStyleVM.StylesTemplateVM.TemplateType = Model.BasicControlProperty.PropertyGridTemplateType.TextEditor;
                textFontStyleVM.StylesTemplateVM.Data = tmp;
                //添加公共区域需要的属性
                textFontStyleVM.StylesTemplateVM.Course = Course;
                textFontStyleVM.StylesTemplateVM.SetSelectIndex = styleTemplateControl.SetSelectIndex;
                textFontStyleVM.StylesItemModel = tmp.StylesItemModel;

                // Each binding resizes the RTBText and its inner text box to the designer item's
                // current height.
                rtbText.Height = rtbText.TextEditTextBox.Height = designerItem.Height;

                // This must be set before a style is picked, because SelectStylesTemplate resolves
                // its item only through ParentItem.
                ParentItem = designerItem;
                NewAnimationControl animationControl2 = (tabControl.Items[4] as TabItem).Content as NewAnimationControl;
                animationControl2.VM.InitAnimationTemplate(Course);
                // The newer animation tab loads its templates for the course and then refreshes.
                animationControl2.VM.UpdateProperty();

                return rtbTextProperty;
            }
            return null;
        }

        /// <summary>
        /// Like the plate handler, this re-enables the auto-change flags and applies exactly one
        /// branch. It also records IsChangedFontFamily: false after a brush branch, true when only
        /// the font family changes. It has no exception handling, so a null ParentItem or a
        /// non-StylesItemModel argument throws to the caller.
        /// </summary>
        private static void SelectStylesTemplate(object sender, object e)
        {
            var styleItemModel = e as StylesItemModel;

            var tmp = (((ParentItem.Content as RTBText)).DataContext as RTBTextDataModel);

            tmp.TextFontModel.AutoChangeFamily = true;
            tmp.TextFontModel.AutoChangeFontSize = true;
            if (styleItemModel.ItemStylesFontModel.TextBackgroundBrush != null)
            {
                tmp.StylesItemModel.BackgroundBrush = styleItemModel.ItemStylesFontModel.TextBackgroundBrush;
                tmp.StylesItemModel.BorderBrush = styleItemModel.ItemStylesFontModel.TextBorderBrush;
                tmp.StylesItemModel.IsChangedFontFamily = false;
            }
            else if (styleItemModel.ItemStylesFontModel.TextBorderBrush != null)
            {
                tmp.StylesItemModel.BorderBrush = styleItemModel.ItemStylesFontModel.TextBorderBrush;
                tmp.StylesItemModel.BackgroundBrush = styleItemModel.ItemStylesFontModel.TextBackgroundBrush;
                tmp.StylesItemModel.IsChangedFontFamily = false;
            }
            else if (styleItemModel.ItemStylesFontModel.FontFamily != null)
            {
                tmp.TextFontModel.FontFamily = styleItemModel.ItemStylesFontModel.FontFamily;
                tmp.StylesItemModel.IsChangedFontFamily = true;
            }
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {
            return new RTBTextProperty(Course);
        }

        public override void InitControl(Courseware Course, object para = null)
        {
            DesignerCanvas dcanvas = Course.CurrentPage.DesingerCanvas;
            // Every currently selected item is deselected so that only the new text item ends up
            // selected.
            dcanvas.SelectionService.CurrentSelection.ForEach(s => { s.IsSelected = false; });

            RTBTextDataModel vm = new RTBTextDataModel();

            // The panel is fetched here only to reach its style tab.
            RTBTextProperty rtbTextProperty = ((PropertyControlCache.GetInstance(Course)).GetControl(DesignerItemType.RTBTextType, Course) as RTBTextProperty);
            TabControl tabControl = rtbTextProperty.Content as TabControl;

            //文本组件每次用的都是最新的属性，所以不用重新设置的，只在用到的时候重新绑定下就行了
            RTBText rtbText = new RTBText(40, 48, HorizontalAlignment.Left);
            // The canvas type is switched to rich text before CreateDesignerItem, so the item is
            // created under that type.
            dcanvas.designerItemType = DesignerItemType.RTBTextType;
            DesignerItem designerItem = dcanvas.CreateDesignerItem(rtbText);
            // The default size is 400×48; the height matches the 48 passed to the RTBText
            // constructor.
            designerItem.Width = 400; designerItem.Height = 48;
            TextFontStylesControl textFontStylesControl = ((tabControl.Items[2] as TabItem).Content as ScrollViewer).Content as TextFontStylesControl;
            TextFontStylesViewModel textFontStyleVM = textFontStylesControl.DataContext as TextFontStylesViewModel;

            vm.TextFontModel.AutoChangeFamily = false;
            vm.TextFontModel.AutoChangeFontSize = false;

            // The course ID is stored as text on the style model.
            vm.StylesItemModel.CourseID = Course.CoursewareID.ToString();


            vm.StylesItemModel.IsPushStack = true;

            // The data model is attached after the item is created; InitProperty later reads it
            // back as the RTBTextDataModel.
            rtbText.DataContext = vm;
            designerItem.IsEditing = false;
            // The item is added directly to the selection list, not through its IsSelected
            // property.
            dcanvas.SelectionService.CurrentSelection.Add(designerItem);
        }
    }
}
