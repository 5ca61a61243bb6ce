/*
 * Creates and edits an objective fill-in test element on a courseware page. InitControl places an
 * ObjectiveFillTest on the current canvas, and InitPropertyCache builds the tabbed property panel
 * that InitProperty later binds to the selected item's view model. Focus events reach
 * GotFocusCommandExecute, which decides what the font tab shows. When the whole test gets focus,
 * the tab holds a multi-font control covering the topic box and every blank. When one rich text
 * box gets focus, the tab holds a single TextFontControl for that box. The code expects tab 0 to
 * hold the topic control, tab 1 the font control inside a ScrollViewer, tab 2 arrangement and tab
 * 3 animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Documents;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    /// <summary>
    /// Handles the objective fill-in element type (DesignerItemType.YZJJM). All property-panel
    /// lookups here go through PropertyControlCache with that type, so the panel is shared per
    /// course rather than per item.
    /// </summary>
    public class ObjectiveFill : ElementBase
    {
        /// <summary>
        /// Set to true by any focus event that is not an ObjectiveFillTest. The next
        /// ObjectiveFillTest focus event then skips rebuilding the multi-font list once and clears
        /// the flag.
        /// </summary>
        private bool haveFoucesCmmand = false;
        /// <summary>
        /// 初始化具体属性面板
        /// </summary>
        /// <returns>具体属性面板</returns>
        public override UserControl InitProperty(object item, Courseware course)
        {
            // The item must be a DesignerItem, since the following lines use it without a null
            // check.
            DesignerItem designerItem = item as DesignerItem;
            // The element keeps a fixed size and orientation: rotation and every resize handle are
            // turned off.
            designerItem.AllowedRotate = false;
            designerItem.CanResizeHeight = false;
            designerItem.CanResizeWidth = false;
            designerItem.ShowCenterResizer = false;
            designerItem.ShowCornerResizer = false;
            // The same cached panel instance is rebound to whichever fill-in item is being edited.
            TeachingTemplatePropertyControl templateControl = PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.YZJJM, course) as TeachingTemplatePropertyControl;
            TabControl templateTabControl = templateControl.Content as TabControl;
            // If the item's content is not an ObjectiveFillTest, the panel is returned without any
            // rebinding.
            ObjectiveFillTest objectiveFillControl = designerItem.Content as ObjectiveFillTest;
            if (objectiveFillControl != null)
            {
                var objectiveFillControlViewModel = objectiveFillControl.DataContext as ObjectiveFillTestViewMoel;
                // The panel's DataContext is assigned before the null check, so a content without
                // the expected view model leaves the panel with a null DataContext.
                templateControl.DataContext = objectiveFillControlViewModel;
                if (objectiveFillControlViewModel != null)
                {
                    objectiveFillControlViewModel.CurDesItem = designerItem;
                    // Blanks that already point at an item keep it; only unassigned ones are tied
                    // to this designer item.
                    foreach (var vm in objectiveFillControlViewModel.FillTestResource)
                    {
                        if (vm.CurDesItem == null)
                        {
                            vm.CurDesItem = designerItem;
                        }
                    }
                    objectiveFillControlViewModel.Course = course;
                    // A new command is created on every call, replacing whatever handler the view
                    // model held before.
                    objectiveFillControlViewModel.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                    // The callback lets the view model ask for the current blank to be rewired
                    // after its selection changes.
                    objectiveFillControlViewModel.RefreashPropertyVmCommand = RefreashPropertyVm;
                    objectiveFillControlViewModel.UpdateBinding();
                    // Existing focus callbacks are left alone; only blanks without one get
                    // ClozeControlFocus.
                    foreach (var vm in objectiveFillControlViewModel.FillTestResource)
                    {
                        if (vm.ClozeControlFocusCommand == null)
                        {
                            vm.ClozeControlFocusCommand = ClozeControlFocus;
                        }
                    }

                    // The arrangement view model is created once per panel and then reused, with
                    // its model pointed at the current item.
                    ScrollViewer arrangementScrollViewer = (templateTabControl.Items[2] as TabItem).Content as ScrollViewer;
                    ArrangementControl arrangementControl = arrangementScrollViewer.Content as ArrangementControl;
                    if (!(arrangementControl.DataContext is ArrangementViewModel))
                    {
                        arrangementControl.DataContext = new ArrangementViewModel(course);
                    }
                    ArrangementViewModel arrangementVm = arrangementControl.DataContext as ArrangementViewModel;
                    arrangementVm.ArrangementModel = designerItem.ItemArrangementModel;
                    // Both minimum sizes are written onto the item's own arrangement model, so
                    // both become 20 for this item.
                    arrangementVm.ArrangementModel.ItemMinWidth = arrangementVm.ArrangementModel.ItemMinHeight = 20;
                    // Tab 3 holds the animation control, whose view model is reloaded for the
                    // course each time an item is bound.
                    NewAnimationControl animationControl = (templateTabControl.Items[3] as TabItem).Content as NewAnimationControl;
                    animationControl.VM.InitAnimationTemplate(course);
                    animationControl.VM.UpdateProperty();
                }

            }
            return templateControl;
        }

        /// <summary>
        /// Uses ChoiceIndex to pick the selected blank. That index must be within FillTestResource
        /// whenever the list is non-empty, or the indexer throws.
        /// </summary>
        private void RefreashPropertyVm(Object fillControlVm)
        {
            if (fillControlVm is ObjectiveFillTestViewMoel)
            {
                var fillTestView = fillControlVm as ObjectiveFillTestViewMoel;
                if (fillTestView.FillTestResource.Count > 0)
                    RefreashTemplateTabVm(fillTestView.FillTestResource[fillTestView.ChoiceIndex]);
            }
        }

        /// <summary>
        /// Only ensures the blank has a focus callback. It does nothing if the panel is not cached,
        /// tab 0 is not a TabItem, or the callback already exists.
        /// </summary>
        private void RefreashTemplateTabVm(ObjectiveFillTestControlViewModel clozeControlVm)
        {
            TeachingTemplatePropertyControl templateControl = PropertyControlCache.GetInstance(clozeControlVm.Course).GetControl(DesignerItemType.YZJJM, clozeControlVm.Course) as TeachingTemplatePropertyControl;
            if (templateControl != null)
            {
                TabControl templateTabControl = templateControl.Content as TabControl;

                if (templateTabControl != null)
                {
                    var templateTabItem = templateTabControl.Items[0] as TabItem;
                    if (templateTabItem != null && clozeControlVm.ClozeControlFocusCommand == null)
                    {
                        clozeControlVm.ClozeControlFocusCommand = ClozeControlFocus;
                    }
                }
            }
        }

        /// <summary>
        /// Called with the blank control that got focus; its view model is looked up through
        /// DataContext.
        /// </summary>
        private void ClozeControlFocus(object obj)
        {
            if(obj is ObjectiveFillTestControl)
            {
                ObjectiveFillTestControl control = obj as ObjectiveFillTestControl;
                ObjectiveFillTestControlViewModel vm = control.DataContext as ObjectiveFillTestControlViewModel;
                if (vm != null)
                    RefreashTemplateTabVm(vm);
            }
        }

        /// <summary>
        /// Rebuilds the font tab for the whole test. The first entry is the topic box FillTestBox
        /// with ClozeTopicModel, followed by one entry per blank's ChoiceBox with that blank's
        /// FillBlankModel.
        /// </summary>
        private void RefreashClozeProperty(Object obj)
        {
            ObjectiveFillTest clozeTest = obj as ObjectiveFillTest;
            // The blanks are read from the InsetBlankBox list box in the test's template.
            ListBox myListBox = clozeTest.FindName("InsetBlankBox") as ListBox;
            ObjectiveFillTestViewMoel viewModel = clozeTest.DataContext as ObjectiveFillTestViewMoel;
            TeachingTemplatePropertyControl templateControl = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.YZJJM, viewModel.Course) as TeachingTemplatePropertyControl;
            if (templateControl != null)
            {
                TabControl templateTabControl = templateControl.Content as TabControl;
                var templateAnimationTabItem = templateTabControl.Items[1] as TabItem;
                var templateAnimationScrollview = templateAnimationTabItem.Content as ScrollViewer;
                var fontControl = templateAnimationScrollview.Content;
                TeachingTemplateTextFontControl templateFontControl = fontControl as TeachingTemplateTextFontControl;
                if (templateFontControl == null)
                {
                    // If tab 1 currently holds something else, such as the single-box
                    // TextFontControl, it is replaced with a fresh multi-font control.
                    templateAnimationScrollview.Content = templateFontControl = new TeachingTemplateTextFontControl();
                }
                TeachingTemplateMultipleFontViewModel textMultipleFontViewModel = templateFontControl.DataContext as TeachingTemplateMultipleFontViewModel;
                // The list is only filled when the control's DataContext is a
                // TeachingTemplateMultipleFontViewModel; otherwise the tab is left empty.
                if (textMultipleFontViewModel != null)
                {
                    // The list is cleared first so it reflects only the current blanks, not
                    // entries from an earlier item or focus.
                    textMultipleFontViewModel.FontVmList.Clear();
                    List<TeachingTemplateFontViewModel> fontViewModel = textMultipleFontViewModel.FontVmList;
                    fontViewModel.Add(new TeachingTemplateFontViewModel() { designerItem = viewModel.ParentItem, IsAutoCalInfo = false, richTextBox = clozeTest.FindName("FillTestBox") as BasicRichTextBox, FontModelValueModel = viewModel.ClozeTopicModel });
                    foreach (var item in myListBox.Items)
                    {
                        // ContainerFromItem returns null for items whose container has not been
                        // generated, so such blanks are left out of the list.
                        ListBoxItem myListBoxItem = (ListBoxItem)(myListBox.ItemContainerGenerator.ContainerFromItem(item));
                        if (myListBoxItem != null)
                        {
                            var itemViewModel = myListBoxItem.DataContext as ObjectiveFillTestControlViewModel;
                            // 找到DataTemplate中控件 
                            ContentPresenter myContentPresenter = Utils.FindVisualChild<ContentPresenter>(myListBoxItem);
                            if (myContentPresenter != null)
                            {
                                // The template name is resolved against the presenter as templated
                                // parent, which finds the ChoiceBox instance belonging to this
                                // blank.
                                RichTextBox textRichTextBox = myContentPresenter.ContentTemplate.FindName("ChoiceBox", myContentPresenter) as RichTextBox;
                                if (textRichTextBox != null)
                                {
                                    fontViewModel.Add(new TeachingTemplateFontViewModel() { designerItem = viewModel.ParentItem, IsAutoCalInfo = false, richTextBox = textRichTextBox, FontModelValueModel = itemViewModel.FillBlankModel });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Points the font tab at a single rich text box and, when the box belongs to a blank, also
        /// selects that blank in the topic tab. The owning item and panel come from either the
        /// whole-test view model or the blank view model, depending on the box's DataContext.
        /// </summary>
        private void RefreashClozeControlProperty(RichTextBox richTextBox)
        {
            DesignerItem item = null;
            TeachingTemplatePropertyControl templateControl = null;
            if (richTextBox.DataContext is ObjectiveFillTestViewMoel)
            {
                var viewMode = richTextBox.DataContext as ObjectiveFillTestViewMoel;
                templateControl = PropertyControlCache.GetInstance(viewMode.Course).GetControl(DesignerItemType.YZJJM, viewMode.Course) as TeachingTemplatePropertyControl;
                item = viewMode.CurDesItem;
            }
            if (richTextBox.DataContext is ObjectiveFillTestControlViewModel)
            {
                var viewMode = richTextBox.DataContext as ObjectiveFillTestControlViewModel;
                templateControl = PropertyControlCache.GetInstance(viewMode.Course).GetControl(DesignerItemType.YZJJM, viewMode.Course) as TeachingTemplatePropertyControl;
                item = viewMode.CurDesItem;
            }
            if (templateControl != null)
            {
                TabControl templateTabControl = templateControl.Content as TabControl;
                var templateTopicTabItem = templateTabControl.Items[0] as TabItem;
                FillTestTemplateControl clozeTestControl = templateTopicTabItem.Content as FillTestTemplateControl;
                if (clozeTestControl != null)
                {
                    // The selection step needs both a whole-test view model on the topic tab and a
                    // blank view model on the box.
                    ObjectiveFillTestViewMoel viewMode = clozeTestControl.DataContext as ObjectiveFillTestViewMoel;
                    var vm = richTextBox.DataContext as ObjectiveFillTestControlViewModel;
                    if (viewMode != null && vm != null)
                    {
                        // FillTestControl and FillTestResource are used as parallel lists in the
                        // same order. For example, focusing the third blank gives index 2, so only
                        // FillTestControl[2] and FillTestResource[2] become selected and
                        // ChoiceIndex becomes 2.
                        int index = viewMode.FillTestResource.IndexOf(vm);
                        viewMode.FillTestControl.ForEach(a => a.IsSelected = false);
                        viewMode.FillTestResource.ToList().ForEach(a => a.IsSelect = false);
                        viewMode.FillTestControl[index].IsSelected = true;
                        viewMode.FillTestResource[index].IsSelect = true;
                        viewMode.ChoiceIndex = index;
                        viewMode.CurrentTestResource = viewMode.FillTestResource[index];
                    }
                }
                var templateAnimationTabItem = templateTabControl.Items[1] as TabItem;
                var templateAnimationScrollview = templateAnimationTabItem.Content as ScrollViewer;
                var fontControl = templateAnimationScrollview.Content;
                TeachingTemplateTextFontControl templateFontControl = fontControl as TeachingTemplateTextFontControl;

                // The swap happens only while tab 1 holds the multi-font control. If a
                // TextFontControl is already there from an earlier focus, it is reused and only
                // its view model is repointed.
                if (templateFontControl != null)
                {
                    TextFontControl textFontControl = new TextFontControl() { DataContext = new TeachingTemplateFontViewModel() };
                    templateAnimationScrollview.Content = textFontControl;
                    // In the single-box editor, the plain text-decoration, superscript and
                    // subscript toggles are hidden. The corner-decoration toggle and the alignment
                    // border are shown, and the line-height and paragraph-height grids are hidden.
                    ToggleButton TextDecorationsTogBtn = textFontControl.FindName("TextDecorationsTogBtn") as ToggleButton;
                    TextDecorationsTogBtn.Visibility = Visibility.Collapsed;
                    var TextDecorationsWithRightCornerTogBtn = textFontControl.FindName("TextDecorationsWithRightCornerTogBtn") as ToggleButton;
                    TextDecorationsWithRightCornerTogBtn.Visibility = Visibility.Visible;
                    ToggleButton SuperscriptTogBtn = textFontControl.FindName("SuperscriptTogBtn") as ToggleButton;
                    SuperscriptTogBtn.Visibility = Visibility.Collapsed;
                    ToggleButton SubscriptTogBtn = textFontControl.FindName("SubscriptTogBtn") as ToggleButton;
                    SubscriptTogBtn.Visibility = Visibility.Collapsed;
                    var borderAlignment = textFontControl.FindName("borderAlignment") as Border;
                    borderAlignment.Visibility = Visibility.Visible;
                    Grid lineHeightGrid = textFontControl.FindName("LineHeightGrid") as Grid;
                    lineHeightGrid.Visibility = Visibility.Collapsed;
                    Grid ParagraphHeightGrid = textFontControl.FindName("ParagraphHeightGrid") as Grid;
                    ParagraphHeightGrid.Visibility = Visibility.Collapsed;
                }
                // At this point tab 1 is expected to hold a TextFontControl, either the one just
                // created or one left by an earlier call.
                var textFontViewModel = (templateAnimationScrollview.Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;
                // Each rich text box carries its FontModel in Tag; a box without one leaves
                // FontModelValueModel null.
                FontModel fontModel = richTextBox.Tag as FontModel;
                textFontViewModel.designerItem = item;
                textFontViewModel.IsAutoCalInfo = false;
                // This is set on the box's own FontModel, taken from the Tag, before it is
                // assigned to the view model.
                if (fontModel != null)
                    fontModel.AutoChangeFamily = false;
                textFontViewModel.richTextBox = richTextBox;
                textFontViewModel.FontModelValueModel = fontModel;
            }
        }

        /// <summary>
        /// Example of the flag: a blank's rich text box gets focus, so its single-box font editor
        /// is shown and the flag becomes true. A following ObjectiveFillTest focus event then skips
        /// RefreashClozeProperty and resets the flag, so the single-box editor stays. A later
        /// ObjectiveFillTest focus on its own rebuilds the multi-font list.
        /// </summary>
        private void GotFocusCommandExecute(object obj)
        {
            if (obj is ObjectiveFillTest)
            {
                if (!haveFoucesCmmand)
                    RefreashClozeProperty(obj);
                haveFoucesCmmand = false;
            }
            else
            {
                if (obj is RichTextBox)
                {
                    RichTextBox richTextBox = obj as RichTextBox;
                    RefreashClozeControlProperty(richTextBox);
                }
                // Set for every non-ObjectiveFillTest argument, including ones that are not rich
                // text boxes.
                haveFoucesCmmand = true;
            }
        }


        /// <summary>
        /// 初始化属性面板缓存
        /// </summary>
        /// <returns>具体属性面板</returns>
        public override UserControl InitPropertyCache(Courseware course)
        {
            // Builds the panel stored in the cache. Tab 0 gets the topic control and tab 1's
            // ScrollViewer gets the multi-font control; tabs 2 and 3 keep whatever the panel
            // creates itself.
            TeachingTemplatePropertyControl templateControl = new TeachingTemplatePropertyControl(course);
            TabControl templateTabControl = templateControl.Content as TabControl;
            (templateTabControl.Items[0] as TabItem).Content = new FillTestTemplateControl();
            ((templateTabControl.Items[1] as TabItem).Content as ScrollViewer).Content = new TeachingTemplateTextFontControl();
            return templateControl;
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="course">教案</param>
        public override void InitControl(Courseware course, object para = null)
        {
            // The new element goes on the current page's canvas.
            DesignerCanvas designerCanvas = course.CurrentPage.DesingerCanvas;
            // Everything currently selected is deselected so that only the new element ends up
            // selected.
            designerCanvas.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
            ObjectiveFillTest control = new ObjectiveFillTest();
            // The canvas type is set before CreateDesignerItem runs, so it is already in place
            // when the item is created.
            designerCanvas.designerItemType = DesignerItemType.YZJJM;
            DesignerItem designerItem = designerCanvas.CreateDesignerItem(control);
            designerCanvas.SelectionService.CurrentSelection.Add(designerItem);
            var vm = control.DataContext as ObjectiveFillTestViewMoel;
            // ParentItem is the designer item that RefreashClozeProperty later passes to every
            // font view model it builds.
            vm.ParentItem = designerItem;
        }
    }
}
