/*
 * Fills the shared rich-text property panel for a plate item and applies style picks back to that
 * plate. InitProperty fetches the cached RTBTextProperty and binds its five tabs by index: font
 * (0), arrangement (1), style templates (2), animation (3) and the newer animation control (4).
 * The plate's PlateControlViewModel supplies the font model, style model and RichTextBox. The
 * static ParentItem records the plate that was bound last, and SelectTextStyle, registered as the
 * style-template callback, restyles that plate. InitPropertyCache builds a new RTBTextProperty,
 * and InitControl does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View;
using TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.RichEditorBox;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

using Logger = TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class PlateContent : ElementBase
    {
        /// <summary>
        /// Static, so every PlateContent instance shares it; InitProperty sets it and
        /// SelectTextStyle reads it, so a style pick always targets the plate that was bound most
        /// recently.
        /// </summary>
        private static DesignerItem ParentItem { get; set; }

        public override UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;
            // This is the same cached control that rich-text items use, so the tab indices below
            // must match its layout.
            RTBTextProperty rtbTextProperty = ((PropertyControlCache.GetInstance(Course)).GetControl(DesignerItemType.RTBTextType, Course) as RTBTextProperty);
            TabControl tabControl = rtbTextProperty.Content as TabControl;
            TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View.PlateControl plateControl = designerItem.Content as TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View.PlateControl;
            TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel.PlateControlViewModel rtbText = ((designerItem.Content as TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View.PlateControl).DataContext) as TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel.PlateControlViewModel;
            // The view model gets a back-reference to the designer item that hosts it.
            rtbText.designerItem = designerItem;
            if (((designerItem.Content as TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.View.PlateControl).DataContext) is TeacherAssistant.CoursewareEditor.BasicElements.PlateControls.ViewModel.PlateControlViewModel)
            {
                //设置文本属性
                Grid txtContent1 = (((designerItem.Content as PlateControl).Content as PlateTextControl).Content as Grid);

                TextFontControl textFontControl = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                textFontControl.InitIntegerCourse(Course);
                if (!(textFontControl.DataContext is TextFontViewModel))
                {
                    textFontControl.DataContext = new TextFontViewModel();
                }
                TextFontViewModel textFontVM = textFontControl.DataContext as TextFontViewModel;

                // Both auto-change flags are cleared on the panel's current font model and on the
                // plate's own model before the two are linked; SelectTextStyle sets them back to
                // true.
                textFontVM.FontModelValueModel.AutoChangeFamily = rtbText.PlateControlModel.TextFontModel.AutoChangeFamily = false;
                textFontVM.FontModelValueModel.AutoChangeFontSize = rtbText.PlateControlModel.TextFontModel.AutoChangeFontSize = false;
                textFontVM.designerItem = designerItem;
                //这里还有一个属性，就是如果是加载的过程里面，不要自动计算；
                textFontVM.IsAutoCalInfo = false;

                // The plate's RichTextBox is expected to be child index 1 of the grid inside
                // PlateTextControl.
                textFontVM.richTextBox = txtContent1.Children[1] as RichTextBox;

                // From here on, the font tab works on the plate's own TextFontModel instance
                // instead of a copy.
                textFontVM.FontModelValueModel = rtbText.PlateControlModel.TextFontModel;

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
                // Minimum width and minimum height both take the designer item's MinHeight, so the
                // item's minimum size is square.
                arrangementVM.ArrangementModel.ItemMinHeight = arrangementVM.ArrangementModel.ItemMinWidth = designerItem.MinHeight;


                // The animation tab is bound before the style tab, although its index (3) is
                // higher.
                AnimationControl animationControl = (tabControl.Items[3] as TabItem).Content as AnimationControl;
                if (!(animationControl.DataContext is AnimationViewModel))
                {
                    animationControl.DataContext = new AnimationViewModel(Course);
                }
                AnimationViewModel animatioVM = animationControl.DataContext as AnimationViewModel;
                animatioVM.NameModel = designerItem.ItemAnimationNameModel;
                animatioVM.ItemName = designerItem.ItemName;

                //设置组件风格
                TextFontStylesControl textFontStylesControl = ((tabControl.Items[2] as TabItem).Content as ScrollViewer).Content as TextFontStylesControl;//风格
                TextFontStylesViewModel textFontStyleVM = textFontStylesControl.DataContext as TextFontStylesViewModel;
                if (textFontStyleVM.StylesTemplateVM != null)
                {
                    // SelectTextStyle becomes the handler called when a style template is picked
                    // in this panel.
                    textFontStyleVM.StylesTemplateVM.SelectPageStyle = SelectTextStyle;
                }
                StyleTemplateControl styleTemplateControl = textFontStylesControl.FindName("styleControl") as StyleTemplateControl;
                styleTemplateControl.DataContext = textFontStyleVM.StylesTemplateVM;

                // The selection index is synchronised from the plate view model before the
                // template view model receives its TemplateType and Data.
                styleTemplateControl.SetSelectIndex(rtbText);

                textFontStyleVM.StylesTemplateVM.TemplateType = Model.BasicControlProperty.PropertyGridTemplateType.PlatContext;
                textFontStyleVM.StylesTemplateVM.Data = rtbText;
                //添加公共区域需要的属性
                textFontStyleVM.StylesTemplateVM.Course = Course;
                // Passing the control's method lets the template view model move the visible
                // selection itself.
                textFontStyleVM.StylesTemplateVM.SetSelectIndex = styleTemplateControl.SetSelectIndex;
                textFontStyleVM.StylesItemModel = rtbText.PlateControlModel.StylesItemModel;

                // This must be set before any style pick, because SelectTextStyle resolves its
                // target plate only through ParentItem.
                ParentItem = designerItem;
                NewAnimationControl animationControl2 = (tabControl.Items[4] as TabItem).Content as NewAnimationControl;
                // The newer animation tab first loads its templates for the course and then
                // refreshes from the current selection.
                animationControl2.VM.InitAnimationTemplate(Course);
                animationControl2.VM.UpdateProperty();

                return rtbTextProperty;
            }
            // Items whose PlateControl DataContext is not a PlateControlViewModel get no panel.
            return null;
        }

        /// <summary>
        /// Applies a picked style to ParentItem's plate and turns the auto-change flags back on.
        /// Only one branch runs: if the style has a background brush, both brushes are copied;
        /// otherwise, if it has a border brush, both are copied (the background as null); the font
        /// family is applied only when both brushes are null.
        /// </summary>
        private void SelectTextStyle(object sender, object e)
        {
            try
            {
                var styleItemModel = e as StylesItemModel;

                var tmp = ((ParentItem.Content as PlateControl).DataContext as PlateControlViewModel);

                tmp.PlateControlModel.TextFontModel.AutoChangeFamily = true;
                tmp.PlateControlModel.TextFontModel.AutoChangeFontSize = true;

                if (styleItemModel.ItemStylesFontModel.TextBackgroundBrush != null)
                {
                    tmp.PlateControlModel.StylesItemModel.BackgroundBrush = styleItemModel.ItemStylesFontModel.TextBackgroundBrush;
                    tmp.PlateControlModel.StylesItemModel.BorderBrush = styleItemModel.ItemStylesFontModel.TextBorderBrush;
                }
                else if (styleItemModel.ItemStylesFontModel.TextBorderBrush != null)
                {
                    tmp.PlateControlModel.StylesItemModel.BorderBrush = styleItemModel.ItemStylesFontModel.TextBorderBrush;
                    tmp.PlateControlModel.StylesItemModel.BackgroundBrush = styleItemModel.ItemStylesFontModel.TextBackgroundBrush;
                }
                else if (styleItemModel.ItemStylesFontModel.FontFamily != null)
                {
                    tmp.PlateControlModel.TextFontModel.FontFamily = styleItemModel.ItemStylesFontModel.FontFamily;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is logged with its message and not rethrown, for example a null
                // ParentItem or an argument that is not a StylesItemModel.
                Logger.Log.Error("SelectTextStyle Error[{0}].", ex.Message);
            }
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {
            // Each call builds a new RTBTextProperty instance.
            return new RTBTextProperty(Course);
        }

        public override void InitControl(Courseware Course, object para = null)
        {
        }
    }
}
