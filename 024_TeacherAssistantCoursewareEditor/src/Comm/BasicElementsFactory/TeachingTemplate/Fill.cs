/*
 * Adds fill-in-the-blank template elements to the courseware designer and drives the tabbed
 * property panel that edits them. InitControl puts a new FillTest on the current page's canvas.
 * InitPropertyCache builds a panel with a template tab and a text-font tab. InitProperty locks the
 * item's size and rotation, binds the panel to the item's view model and gives that view model
 * focus and refresh callbacks. Focus on the whole FillTest fills the font tab with one font entry
 * per rich text box. Focus on a single blank's RichTextBox marks that blank selected and swaps the
 * font tab to a single-box control; a shared flag links the two paths.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.BasicElements;
using TeacherAssistant.CoursewareEditor.BasicElements.BasicControl;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;

    public class Fill : ElementBase
    {
        /// <summary>
        /// Set true whenever the focus command receives anything other than a FillTest, and cleared
        /// when a FillTest arrives; while true, the next FillTest focus skips the whole-question
        /// font refresh once.
        /// </summary>
        bool haveFoucesCmmand = false;

        /// <summary>
        /// The item is cast to DesignerItem with no null check, so callers must pass a
        /// DesignerItem. The panel is returned whether or not a FillTest view model could be bound
        /// to it.
        /// </summary>
        public override UserControl InitProperty(object item, Courseware course)
        {
            DesignerItem designer = item as DesignerItem;

            designer.AllowedRotate = false;//禁止旋转
            designer.CanResizeHeight = designer.CanResizeWidth = false;//禁止改变大小
            designer.ShowCenterResizer = designer.ShowCornerResizer = false;//禁止控件中间旋转改变大小

            // Each callback below repeats this PropertyControlCache lookup by course and
            // FillTestTemplate type to reach the panel again.
            TeachingTemplatePropertyControl view = PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.FillTestTemplate, course) as TeachingTemplatePropertyControl;
            TabControl tabControl = view.Content as TabControl;
            // If the item's content is not a FillTest, no binding happens and the panel goes back
            // as it is.
            FillTest target = designer.Content as FillTest;
            if (null != target)
            {
                FillTestViewMoel control = target.DataContext as FillTestViewMoel;
                (view.DataContext) = control;
                if (null != control)
                {
                    control.CurDesItem = designer;
                    // Only blanks with no designer item yet get this one; blanks that already have
                    // one keep it.
                    foreach (FillTestControlViewModel fillTestControlViewModel in control.FillTestResource)
                    {
                        if (null == fillTestControlViewModel.CurDesItem)
                        {
                            fillTestControlViewModel.CurDesItem = designer;
                        }
                    }
                  
                    control.Course=course;
                    // A new command object is created on every InitProperty call, replacing any
                    // earlier one on the same view model.
                    control.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                    // Passed as a method group; the view model calls it to refresh with its
                    // current ChoiceIndex blank.
                    control.RefreashPropertyVmCommand = RefreashPropertyVm;
                    // Runs after the callbacks and course are set, so the rebinding can see them.
                    control.UpdateBinding();
                    foreach (FillTestControlViewModel fillTestControlViewModel in control.FillTestResource)
                    {
                        // As with CurDesItem above, only blanks that have no focus command yet get
                        // ClozeControlFocus.
                        if (null == fillTestControlViewModel.ClozeControlFocusCommand)
                        {
                            fillTestControlViewModel.ClozeControlFocusCommand = ClozeControlFocus;
                        }
                    }
                    //ArrangementControl Tab
                    ArrangementControl arrangementControl = ((tabControl.Items[2] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
                    // Tab 2 is expected to hold a ScrollViewer wrapping an ArrangementControl. A
                    // view model is created only the first time, then reused, and its
                    // ArrangementModel is switched to the current item.
                    if (!(arrangementControl.DataContext is ArrangementViewModel))
                    {
                        arrangementControl.DataContext = new ArrangementViewModel(course);
                    }
                    ArrangementViewModel arrangementViewModel = arrangementControl.DataContext as ArrangementViewModel;
                    arrangementViewModel.ArrangementModel = designer.ItemArrangementModel;
                    // Both minimums are set to 20 on the item's own arrangement model each time
                    // the panel is bound.
                    arrangementViewModel.ArrangementModel.ItemMinWidth = arrangementViewModel.ArrangementModel.ItemMinHeight = 20;

                    //NewAnimationControl Tab
                    NewAnimationControl animationControl = (tabControl.Items[3] as TabItem).Content as NewAnimationControl;
                    // Tab 3 is expected to be a NewAnimationControl directly, with no
                    // ScrollViewer; its templates are reloaded for this course and its properties
                    // refreshed.
                    animationControl.VM.InitAnimationTemplate(course);
                    animationControl.VM.UpdateProperty();
                }
            }

            return view;
        }

        /// <summary>
        /// 填空题属性控件刷新
        /// </summary>
        /// <param name="fillControlVm">填空题控件的viewmodel</param>
        private void RefreashPropertyVm(object fillControlVm)
        {
            // Acts only on a FillTestViewMoel with at least one blank. ChoiceIndex picks which
            // blank is passed on, so it must be within FillTestResource's range.
            if (fillControlVm is FillTestViewMoel)
            {
                FillTestViewMoel viewModel = fillControlVm as FillTestViewMoel;
                if (viewModel.FillTestResource.Count > 0)
                {
                    RefreashTemplateTabVm(viewModel.FillTestResource[viewModel.ChoiceIndex]);
                }
            }
        }

        /// <summary>
        /// 刷新填空题属性控件模板题tab的vm
        /// </summary>
        /// <param name="clozeControlVm">填空题控件的viewmodel</param>
        private void RefreashTemplateTabVm(FillTestControlViewModel clozeControlVm)
        {
            // Its only effect is to give the blank ClozeControlFocus as its focus command when it
            // has none. This happens only if the panel, its TabControl and a TabItem at index 0
            // are all found.
            TeachingTemplatePropertyControl view = PropertyControlCache.GetInstance(clozeControlVm.Course).GetControl(DesignerItemType.FillTestTemplate, clozeControlVm.Course) as TeachingTemplatePropertyControl;
            if (null != view)
            {
                TabControl tabControl = view.Content as TabControl;
                if (null != tabControl)
                {
                    TabItem item = tabControl.Items[0] as TabItem;
                    if (null != item)
                    {
                        if (null == clozeControlVm.ClozeControlFocusCommand)
                        {
                            clozeControlVm.ClozeControlFocusCommand = ClozeControlFocus;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 填空题空控件得到焦点命令
        /// </summary>
        /// <param name="obj"></param>
        private void ClozeControlFocus(object obj)
        {
            // Only FillTestControl senders whose DataContext is a blank view model are handled;
            // anything else is ignored.
            if (obj is FillTestControl)
            {
                FillTestControl temp = obj as FillTestControl;
                FillTestControlViewModel clozeControlVm = temp.DataContext as FillTestControlViewModel;
                if (null != clozeControlVm)
                {
                    RefreashTemplateTabVm(clozeControlVm);
                }
            }
        }

        /// <summary>
        /// 刷新填空题属性
        /// </summary>
        /// <param name="obj"></param>
        private void RefreashClozeProperty(object obj)
        {
            // The sender is cast to FillTest and used without a null check; the named parts
            // "InsetBlankBox" and "FillTestBox" are looked up inside it.
            FillTest fillTest = obj as FillTest;
            ListBox lstInsetBlankBox = fillTest.FindName("InsetBlankBox") as ListBox;
            FillTestViewMoel viewModel = fillTest.DataContext as FillTestViewMoel;
            TeachingTemplatePropertyControl view = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.FillTestTemplate, viewModel.Course) as TeachingTemplatePropertyControl;
            if (null != view)
            {
                TabControl tabControl = view.Content as TabControl;
                var item = ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content;
                TeachingTemplateTextFontControl textFontControl;
                // Tab 1 can hold a TextFontControl left there by RefreashClozeControlProperty. In
                // that case a new TeachingTemplateTextFontControl is put back so the whole
                // question can be styled again.
                if (!(item is TeachingTemplateTextFontControl))
                {
                    (((tabControl.Items[1] as TabItem).Content) as ScrollViewer).Content = textFontControl = new TeachingTemplateTextFontControl();
                }
                else
                {
                    textFontControl = item as TeachingTemplateTextFontControl;
                }
                TeachingTemplateMultipleFontViewModel multipleViewModel = textFontControl.DataContext as TeachingTemplateMultipleFontViewModel;
                // If the font control's DataContext is not a
                // TeachingTemplateMultipleFontViewModel, the font list is left untouched.
                if (null != multipleViewModel)
                {
                    // The list is rebuilt from scratch. The first entry is the question text box
                    // with ClozeTopicModel, followed by one entry per rendered blank, so three
                    // rendered blanks give four entries.
                    multipleViewModel.FontVmList.Clear();
                    List<TeachingTemplateFontViewModel> fontViewModelList = multipleViewModel.FontVmList;
                    fontViewModelList.Add(new TeachingTemplateFontViewModel()
                    {
                        designerItem = viewModel.ParentItem,
                        IsAutoCalInfo = false,
                        richTextBox = fillTest.FindName("FillTestBox") as BasicRichTextBox,
                        FontModelValueModel = viewModel.ClozeTopicModel
                    });
                    foreach (object template in lstInsetBlankBox.Items)
                    {
                        // ContainerFromItem returns null for items whose containers have not been
                        // generated, so those blanks get no font entry.
                        ListBoxItem item1 = (ListBoxItem)lstInsetBlankBox.ItemContainerGenerator.ContainerFromItem(template);
                        if (null != item1)
                        {
                            FillTestControlViewModel fillTestControlViewModel = item1.DataContext as FillTestControlViewModel;
                            // Each blank's editable box is the "ChoiceBox" element inside its item
                            // template, found through the container's ContentPresenter.
                            ContentPresenter contentPresenter = Utils.FindVisualChild<ContentPresenter>(item1);
                            if (null != contentPresenter)
                            {
                                RichTextBox richTextBox = contentPresenter.ContentTemplate.FindName("ChoiceBox", contentPresenter) as RichTextBox;
                                if (null != richTextBox)
                                {
                                    //属性参数初始
                                    fontViewModelList.Add(new TeachingTemplateFontViewModel()
                                    {

                                        designerItem = viewModel.ParentItem,
                                        IsAutoCalInfo = false,
                                        richTextBox = richTextBox,
                                        FontModelValueModel = fillTestControlViewModel.FillBlankModel
                                    });
                                }
                            }
                        }
                    }
                }
                
            }
        }
        /// <summary>
        /// 刷新填空题空属性
        /// </summary>
        /// <param name="richTextBox"></param>
        private void RefreashClozeControlProperty(RichTextBox richTextBox)
        {
            // The panel and parent item come from the box's DataContext, which is either the whole
            // question's view model or a blank's. With any other DataContext, view stays null and
            // nothing happens.
            DesignerItem parentItem = null;
            TeachingTemplatePropertyControl view = null;
            if (richTextBox.DataContext is FillTestViewMoel)
            {
                FillTestViewMoel viewModel = richTextBox.DataContext as FillTestViewMoel;
                view = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.FillTestTemplate, viewModel.Course) as TeachingTemplatePropertyControl;
                parentItem = viewModel.CurDesItem;
            }
            if (richTextBox.DataContext is FillTestControlViewModel)
            {
                FillTestControlViewModel viewModel = richTextBox.DataContext as FillTestControlViewModel;
                view = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.FillTestTemplate, viewModel.Course) as TeachingTemplatePropertyControl;
                parentItem = viewModel.CurDesItem;
            }
            if (null != view)
            {
                TabControl tabControl = view.Content as TabControl;
                // Selection is synced only when tab 0 holds the template control bound to a
                // FillTestViewMoel and the focused box belongs to a blank.
                ChoiceTestTemplateControl templateControl = (tabControl.Items[0] as TabItem).Content as ChoiceTestTemplateControl;
                if (null != templateControl)
                {
                    FillTestViewMoel viewModel = templateControl.DataContext as FillTestViewMoel;
                    FillTestControlViewModel clozeControlVm = richTextBox.DataContext as FillTestControlViewModel;
                    if (null != viewModel && null != clozeControlVm)
                    {
                        // The blank's position indexes both FillTestResource and FillTestControl,
                        // so the two lists must line up one to one.
                        int clozeControlVmIndex = viewModel.FillTestResource.IndexOf(clozeControlVm);
                        // Every selection flag is cleared first so exactly one blank ends up
                        // marked.
                        viewModel.FillTestControl.ForEach(a =>
                        {
                            a.IsSelected = false;
                        });
                        viewModel.FillTestResource.ToList().ForEach(a =>
                        {
                            a.IsSelect = false;
                        });
                        // The visual control is highlighted only for answer boxes, while the
                        // resource's IsSelect flag is set for any blank.
                        if (viewModel.FillTestResource[clozeControlVmIndex].IsAnswerBox)
                        {
                            viewModel.FillTestControl[clozeControlVmIndex].IsSelected = true;
                        }
                        viewModel.FillTestResource[clozeControlVmIndex].IsSelect = true;
                        // RefreashPropertyVm later uses ChoiceIndex to pick the current blank.
                        viewModel.ChoiceIndex = clozeControlVmIndex;
                        viewModel.CurrentTestResource = viewModel.FillTestResource[clozeControlVmIndex];
                    }
                }
                //TEXT文本Tab
                TeachingTemplateTextFontControl multipleControl = ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content as TeachingTemplateTextFontControl;
                // The swap to a single-box TextFontControl happens only while tab 1 still holds
                // the multi-box control. On repeated blank focuses, the TextFontControl already in
                // place is reused.
                if (null != multipleControl)
                {
                    // This hides the plain decoration, superscript, subscript, line-height and
                    // paragraph-height parts. It shows the right-corner decoration and alignment
                    // parts instead.
                    TextFontControl clozeTextFontControl = new TextFontControl();
                    clozeTextFontControl.DataContext = new TeachingTemplateFontViewModel();
                    (((tabControl.Items[1] as TabItem).Content) as ScrollViewer).Content = clozeTextFontControl;
                    (clozeTextFontControl.FindName("TextDecorationsTogBtn") as ToggleButton).Visibility = System.Windows.Visibility.Collapsed;
                    (clozeTextFontControl.FindName("TextDecorationsWithRightCornerTogBtn") as ToggleButton).Visibility = System.Windows.Visibility.Visible;
                    (clozeTextFontControl.FindName("SuperscriptTogBtn") as ToggleButton).Visibility = System.Windows.Visibility.Collapsed;
                    (clozeTextFontControl.FindName("SubscriptTogBtn") as ToggleButton).Visibility = System.Windows.Visibility.Collapsed;
                    (clozeTextFontControl.FindName("borderAlignment") as Border).Visibility = System.Windows.Visibility.Visible;
                    (clozeTextFontControl.FindName("LineHeightGrid") as Grid).Visibility = System.Windows.Visibility.Collapsed;
                    (clozeTextFontControl.FindName("ParagraphHeightGrid") as Grid).Visibility = System.Windows.Visibility.Collapsed;
                }

                // Reads the view model of whichever TextFontControl now sits in tab 1, whether
                // just created or left from an earlier blank focus.
                TeachingTemplateFontViewModel multipleViewModel = (((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;
                // The box's font settings are kept in its Tag as a FontModel; a box without one
                // passes null on to the view model.
                FontModel fontModel = richTextBox.Tag as FontModel;

                multipleViewModel.designerItem = parentItem;
                multipleViewModel.IsAutoCalInfo = false;
                // AutoChangeFamily is turned off on the font model stored in the text box's Tag
                // before that model is handed to the view model.
                if (null != fontModel)
                {
                    fontModel.AutoChangeFamily = false;
                }
                // The box and font model are handed over last, after the designer item and
                // IsAutoCalInfo are set.
                multipleViewModel.richTextBox = richTextBox;
                multipleViewModel.FontModelValueModel = fontModel;
            }
        }


        /// <summary>
        /// 刷新填空题属性
        /// </summary>
        /// <param name="obj"></param>
        private void GotFocusCommandExecute(object obj)
        {
            // For example, a blank's RichTextBox gains focus, which refreshes that box and sets
            // the flag. A following FillTest focus is then skipped and clears the flag, and the
            // next FillTest focus refreshes the whole question.
            if (obj is FillTest)
            {
                if (!haveFoucesCmmand)
                {
                    RefreashClozeProperty(obj);
                }
                haveFoucesCmmand = false;
            }
            else
            {
                // Senders that are neither FillTest nor RichTextBox do no refresh, yet still set
                // the flag.
                if (obj is RichTextBox)
                {
                    RefreashClozeControlProperty(obj as RichTextBox);
                }
                haveFoucesCmmand = true;
            }


        }

        /// <summary>
        /// Builds a new panel each call. Tab 0 gets the template control and tab 1's ScrollViewer
        /// gets the multi-box font control; tabs 2 and 3 keep the contents InitProperty expects
        /// there.
        /// </summary>
        public override UserControl InitPropertyCache(Courseware course)
        {

            TeachingTemplatePropertyControl multipleControl = new TeachingTemplatePropertyControl(course);
            TabControl tabControl = (multipleControl.Content as TabControl);
            (tabControl.Items[0] as TabItem).Content = new ChoiceTestTemplateControl();
            (((tabControl.Items[1] as TabItem).Content) as ScrollViewer).Content = new TeachingTemplateTextFontControl();
            return multipleControl;
        }


        /// <summary>
        /// Everything currently selected is deselected first, so the new element becomes the only
        /// selection.
        /// </summary>
        public override void InitControl(Courseware course, object para = null)
        {
            DesignerCanvas canvas = course.CurrentPage.DesingerCanvas;
            canvas.SelectionService.CurrentSelection.ForEach(s =>
            {
                s.IsSelected = false;
            });

            FillTest target = new FillTest();
            // The canvas type is set before CreateDesignerItem so the new item is created as a
            // fill-in-the-blank template.
            canvas.designerItemType = DesignerItemType.FillTestTemplate;
            DesignerItem view = canvas.CreateDesignerItem(target);
            canvas.SelectionService.CurrentSelection.Add(view);

            FillTestViewMoel control = target.DataContext as FillTestViewMoel;
            // Links the view model to its designer item; RefreashClozeProperty uses this
            // ParentItem for every font entry it builds.
            control.ParentItem = view;
        }
    }
}
