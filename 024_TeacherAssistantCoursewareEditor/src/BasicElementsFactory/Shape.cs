/*
 * Binds the cached shape property panel to a selected designer item and applies style templates
 * chosen from it. InitProperty assigns this item's models to the text, size and position, shape,
 * animation and style template tabs of that panel. It records the item in the static ParentItem,
 * which SelectStylesTemplate reads when a template is picked, so a template applies to the shape
 * most recently bound. Dispose clears that reference.
 */
using System.Windows.Controls;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.View;
using TeacherAssistant.CoursewareEditor.BasicElements.Shapes.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.Model.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Shape;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.Model;
using System.Security.Cryptography;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class Shape : ElementBase
    {
        /// <summary>
        /// Last item bound by InitProperty; static so that the static SelectStylesTemplate callback
        /// can reach it.
        /// </summary>
        private static DesignerItem ParentItem
        {
            get;
            set;
        }

        public static void Dispose()
        {
            ParentItem = null;
        }

        /// <summary>
        /// Returns null when the item's CommonShape has no CommonShapeViewModel as its DataContext;
        /// otherwise returns the panel from the cache, bound to this item.
        /// </summary>
        public override UserControl InitProperty(object item, Courseware Course)
        {
            var designeritem = item as DesignerItem;
            // Each call assigns this item's models to the tabs of whatever control the cache
            // returns, and so replaces the previous item's bindings.
            var control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Shape, Course) as ShapePropertyControl;

            var expander = control.Content as TabControl;
            CommonShapeViewModel shapeViewModel = (designeritem.Content as CommonShape).DataContext as CommonShapeViewModel;
            var shape = (designeritem.Content as CommonShape);
            if (shapeViewModel != null)
            {
                shape?.Focus();
                // 文本
                var textfontControl = (expander.Items[1] as TabItem).Content as ScrollViewer;
                // Tab indices are fixed: 0 holds the style template, 1 a ScrollViewer around the
                // TextFontControl, 2 the arrangement control, 3 the older animation control and 4
                // the new one.
                var textControl = textfontControl.Content as TextFontControl;
                textControl.InitIntegerCourse(Course);
                var textFontViewModel = textControl.DataContext as TextFontViewModel;
                // Auto-adjust of font family and size is turned off on both the panel's font model
                // and the shape's own font model before the shape's font model is assigned to the
                // panel.
                textFontViewModel.FontModelValueModel.AutoChangeFamily = shapeViewModel.ShapeModel.ShapeFont.AutoChangeFamily = false;
                textFontViewModel.FontModelValueModel.AutoChangeFontSize = shapeViewModel.ShapeModel.ShapeFont.AutoChangeFontSize = false;

                textFontViewModel.designerItem = designeritem;
                textFontViewModel.IsAutoCalInfo = false;
                // The shape's rich text box is the second child of its Grid, and the text view
                // model is pointed at it.
                textFontViewModel.richTextBox = (shape.Content as Grid).Children[1] as RichTextBox;
                textFontViewModel.FontModelValueModel = shapeViewModel.ShapeModel.ShapeFont;
                // Line height type "4" shows the custom height panel; for other values
                // ShowHeightSetPanel keeps its value from the item bound before.
                if (textFontViewModel.FontModelValueModel.LineHeightType == "4")
                {
                    textFontViewModel.ShowHeightSetPanel = true;
                }

                // 大小位置
                var arrangementControl = ((expander.Items[2] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
                arrangementControl.InitIntegerCourse(Course);
                // A view model is created only when the control lacks one, and after that the
                // existing one is given this item's arrangement model.
                if (!(arrangementControl.DataContext is ArrangementViewModel))
                {
                    arrangementControl.DataContext = new ArrangementViewModel(Course);
                }
                ArrangementViewModel arrangementModelViewModel = arrangementControl.DataContext as ArrangementViewModel;
                arrangementModelViewModel.ArrangementModel = designeritem.ItemArrangementModel;
                // Sets a 20 by 20 minimum size on the item's arrangement model.
                arrangementModelViewModel.ArrangementModel.ItemMinWidth = arrangementModelViewModel.ArrangementModel.ItemMinHeight = 20;

                // 形状
                control.CommonShapeVM = shapeViewModel.ShapeModel;

                // 动画
                var animationControl = (expander.Items[3] as TabItem).Content as AnimationControl;
                if (!(animationControl.DataContext is AnimationViewModel))
                {
                    animationControl.DataContext = new AnimationViewModel(Course);
                }
                AnimationViewModel animaitonViewModel = animationControl.DataContext as AnimationViewModel;
                animaitonViewModel.NameModel = designeritem.ItemAnimationNameModel;
                animaitonViewModel.ItemName = designeritem.ItemName;


                // 样式模板
                var StyleTempleteControl = (expander.Items[0] as TabItem).FindName("templeteControl") as StyleTemplateControl;
                StyleTempleteControl.SetSelectIndex(shapeViewModel.ShapeModel);
                var styleTempleteViewModel = StyleTempleteControl.DataContext as StyleTemplateViewModel;
                // Picking a template calls SelectStylesTemplate, which relies on ParentItem being
                // assigned a few lines below.
                styleTempleteViewModel.SelectPageStyle = SelectStylesTemplate;
                styleTempleteViewModel.TemplateType = PropertyGridTemplateType.Shape;
                styleTempleteViewModel.Data = shapeViewModel.ShapeModel;
                styleTempleteViewModel.Course = Course;
                styleTempleteViewModel.SetSelectIndex = new StyleTemplateViewModel.SetSelectIndexDelegate(StyleTempleteControl.SetSelectIndex);
                ParentItem = designeritem;

                NewAnimationControl animationUc = (expander.Items[4] as TabItem).Content as NewAnimationControl;
                // Loads the course's animation templates into the new animation tab, then
                // refreshes its properties.
                animationUc.VM.InitAnimationTemplate(Course);
                animationUc.VM.UpdateProperty();
                return control;
            }
            return null;
        }

        /// <summary>
        /// Copies a picked template's colors to the last bound shape: fill from
        /// TextBackgroundBrush, stroke from TextBorderBrush, and text color from FontForeground.
        /// </summary>
        private static void SelectStylesTemplate(object sender, object e)
        {
            var stylesItemModel = e as StylesItemModel;

            CommonShapeViewModel shapeVM = (ParentItem.Content as CommonShape).DataContext as CommonShapeViewModel;

            if (shapeVM != null)
            {
                shapeVM.ShapeModel.ShapeFill = stylesItemModel.ItemStylesFontModel.TextBackgroundBrush;
                shapeVM.ShapeModel.ShapeStroke = stylesItemModel.ItemStylesFontModel.TextBorderBrush;
                shapeVM.ShapeModel.ShapeFont.FontForeground = stylesItemModel.ItemStylesFontModel.FontForeground;
                //应用到富文本框里
                if (shapeVM.Item != null)
                {
                    // Then refreshes the shape's rich text box, the second child of its Grid; the
                    // step is skipped if the control, the grid or the text box is missing.
                    CommonShape shapeControl = shapeVM.Item.Content as CommonShape;
                    if (shapeControl != null)
                    {
                        Grid parentPanel = shapeControl.Content as Grid;
                        if (parentPanel != null)
                        {
                            BasicRichTextBox rtbDataObject = parentPanel.Children[1] as BasicRichTextBox;
                            if (rtbDataObject != null)
                            {
                                RichTextBoxUtils.RefreashSelectList(rtbDataObject);
                            }
                        }
                    }
                }
            }
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {

            // Unlike the file handlers, the element-visibility option is left as the new control
            // sets it.
            return new ShapePropertyControl(Course);
        }

        public override void InitControl(Courseware Course, object para = null)
        {
        }
    }
}
