/*
 * Builds and wires the sort-question teaching-template element and its property panel. InitControl
 * places a new 984×728 SortQuestionControl on the current page. InitPropertyCache builds the
 * shared tabbed property control. InitProperty binds that control to the selected element's model
 * each time the element is shown. The font tab switches between two modes. SelectMultRichBox shows
 * a list of font view models covering the title and every realized option box at once.
 * GotFocusCommandExecute swaps in a single TextFontControl bound to whichever rich text box took
 * focus. Both methods replace the content of tab 1 in the same cached panel.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;

using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;

using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
	public class SortQuestion : ElementBase
    {
        /// <summary>
        /// Locks the element's geometry, then points tabs 0, 2 and 3 of the cached panel at this
        /// element's model, layout and animation. It returns the panel unbound if the control's
        /// view model has no model yet.
        /// </summary>
        public override System.Windows.Controls.UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem curDesItem = item as DesignerItem;                      
            curDesItem.AllowedRotate = false;
            curDesItem.CanResizeHeight = false;
            curDesItem.CanResizeWidth = false;
            curDesItem.ShowCenterResizer = false;
            curDesItem.ShowCornerResizer = false;

            // The property control comes from a per-course cache. The same instance is rebound for
            // every sort-question element, so each DataContext set below overwrites the previous
            // element's binding.
            TeachingTemplatePropertyControl ttpc = PropertyControlCache.GetInstance(Course).GetControl(TeacherAssistant.CoursewareEditor.Core.Model.DesignerItemType.TeachingTemplateElement, Course) as TeachingTemplatePropertyControl;
            TabControl tabControl = ttpc.Content as TabControl;

            SortQuestionControl dataContext = curDesItem.Content as SortQuestionControl;
            SortQuestionModel owner = dataContext.VM.Model;
            if (owner == null) return ttpc;
            ttpc.DataContext = owner; //数据赋值，让属性面板绑定到正确的对象上
            Control wp = (tabControl.Items[0] as TabItem).Content as Control; //获取样式页面
            wp.DataContext = owner;

            var textBox = curDesItem.Content as SortQuestionControl;
            // Options keep their own back-reference to the designer item, and only unset ones are
            // filled. An option already tied to an item keeps it.
            owner.CurDesItem = curDesItem;

            foreach (SortQuestionItem q in owner.Options)
            {
                if (q.CurDesItem == null)
                {
                    q.CurDesItem = curDesItem;
                }
            }

            if (textBox != null)
            {
                // GotFocusCommand serves as a once-only flag per model. Without it, each
                // reselection would add another SelectMultRichBox handler to the event.
                if (owner.GotFocusCommand == null)
                {
                    owner.SelectMultRichBoxEvent += SelectMultRichBox;
                    owner.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                    owner.UpdateBinding();
                }

                // After focusing, the font tab is reset to the multi-box mode covering title and
                // options, whatever single-box mode was left from a previous focus.
                textBox.Focus();
                SelectMultRichBox(curDesItem, Course);
            }

            // Tab indices are fixed by the panel layout: 0 style, 1 font, 2 arrangement, 3
            // animation.
            var arrangement = (tabControl.Items[2] as TabItem).Content as ScrollViewer;     //ArrangementControl 布局属性   
            var arrangementContent = arrangement.Content as ArrangementControl;
            // An ArrangementViewModel is created only when the panel has none, so one instance per
            // panel is reused and only its model is swapped below.
            if (arrangementContent.DataContext == null || !(arrangementContent.DataContext is ArrangementViewModel))
            {
                arrangementContent.DataContext = new ArrangementViewModel(Course);
            }

            {
                var fArrangementBinding = (arrangementContent.DataContext as ArrangementViewModel);
                fArrangementBinding.ArrangementModel = curDesItem.ItemArrangementModel;
                // The minimum item width and height are forced to 20 on the item's own arrangement
                // model each time properties are shown.
                fArrangementBinding.ArrangementModel.ItemMinWidth = fArrangementBinding.ArrangementModel.ItemMinHeight = 20;
            }

            var animationTabItem = (tabControl.Items[3] as TabItem).Content as NewAnimationControl;
            animationTabItem.VM.InitAnimationTemplate(Course);
            animationTabItem.VM.UpdateProperty();

            return ttpc;
        }
        /// <summary>
        /// Rebinds the style tab and rebuilds the font tab so one font control drives the title box
        /// plus each option box at once. It is reached from InitProperty and through the model's
        /// SelectMultRichBoxEvent.
        /// </summary>
        private void SelectMultRichBox(DesignerItem designerItem, Courseware Course)
        {            
            TeachingTemplatePropertyControl ttpc = PropertyControlCache.GetInstance(Course).GetControl(TeacherAssistant.CoursewareEditor.Core.Model.DesignerItemType.TeachingTemplateElement, Course) as TeachingTemplatePropertyControl;
            TabControl tabControl = ttpc.Content as TabControl;
            SortQuestionControl dataContext = designerItem.Content as SortQuestionControl;
            SortQuestionModel owner = dataContext.VM.Model;
            if (owner == null)
                return;
            ttpc.DataContext = owner; //数据赋值，让属性面板绑定到正确的对象上
            Control wp = (tabControl.Items[0] as TabItem).Content as Control; //获取样式页面
            wp.DataContext = owner;
            owner.Course = Course;

            var richBoxPropertyTabItem = (tabControl.Items[1] as TabItem).Content as ScrollViewer;
            // If the single-box TextFontControl is still in tab 1, its text box and font model are
            // cleared before it is discarded.
            if (richBoxPropertyTabItem.Content is TextFontControl)
            {
                var textFontControl = (tabControl.Items[1] as TabItem).Content as ScrollViewer;
                var textFont = textFontControl.Content as TextFontControl;
                (textFont.DataContext as TextFontViewModel).richTextBox = null;
                (textFont.DataContext as TextFontViewModel).FontModelValueModel = null;
            }

            // A fresh control is built on every call instead of reusing the old one. Its list
            // begins with the title entry, followed by one entry per option in Options order.
            TeachingTemplateTextFontControl teachingTemplateTextFontControl = new TeachingTemplateTextFontControl();
            List<TeachingTemplateFontViewModel> fontViewModelList = teachingTemplateTextFontControl.VM.FontVmList;
            TeachingTemplateFontViewModel firstFontViewModel = new TeachingTemplateFontViewModel()
            {
                designerItem = designerItem,
                IsAutoCalInfo = false,
                richTextBox = dataContext.PublicTitelTextBox,
                FontModelValueModel = owner.TitleTextStyle.TextFontModel
            };
            fontViewModelList.Add(firstFontViewModel);
            foreach (SortQuestionItem textModel in owner.Options)
            {
                // ContainerFromItem returns null for options whose ListBoxItem has not been
                // generated yet. Such options get no font entry unless a ContentPresenter is still
                // found.
                var item =
                        (dataContext.PublicOptionView.ItemContainerGenerator.
                            ContainerFromItem(textModel)) as ListBoxItem;

                var contentPresenter = TeacherAssistant.CoursewareEditor.CommonUtils.Utils.FindVisualChild<ContentPresenter>(item);
                if (contentPresenter != null)
                {
                    // The option's rich text box is looked up by name inside the item template.
                    // The box's DataContext is expected to be the SortQuestionItem, whose style
                    // feeds the font model.
                    var childRichTextBox = (contentPresenter.ContentTemplate.FindName("ContentTextBox", contentPresenter)) as RichTextBox;
                    if (childRichTextBox != null)
                    {
                        // This is the same list object as fontViewModelList, so option entries are
                        // appended after the title entry.
                        List<TeachingTemplateFontViewModel> childFontViewModelList = teachingTemplateTextFontControl.VM.FontVmList;
                        TeachingTemplateFontViewModel childFontViewModel = new TeachingTemplateFontViewModel()
                        {
                            designerItem = designerItem,
                            IsAutoCalInfo = false,
                            richTextBox = childRichTextBox,
                            FontModelValueModel = (childRichTextBox.DataContext as SortQuestionItem).TitleTextStyle.TextFontModel
                        };
                        childFontViewModelList.Add(childFontViewModel);
                    }
                }
            }

            ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content = teachingTemplateTextFontControl;
        }

        /// <summary>
        /// Runs once per cache entry. It builds the tabbed panel and replaces only tab 0 with the
        /// sort-question style page. The other tabs keep the defaults of
        /// TeachingTemplatePropertyControl.
        /// </summary>
        public override System.Windows.Controls.UserControl InitPropertyCache(Courseware Course)
        {
            var tepc = new TeachingTemplatePropertyControl(Course);
            var tabControl = tepc.Content as TabControl;
            (tabControl.Items[0] as TabItem).Content = new SortQuestionStyleTemplateControl();
            return tepc;
        }


        /// <summary>
        /// 初始化组件
        /// </summary>
        /// <param name="Course"></param>
        /// <param name="para"></param>
        public override void InitControl(Courseware Course, object para = null)
        {
            // Every current selection is deselected and cleared first, so the new element ends up
            // as the only selected item.
            var designerCanvas = Course.CurrentPage.DesingerCanvas;
            designerCanvas.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
            designerCanvas.SelectionService.CurrentSelection.Clear();

            SortQuestionControl plotTitleControl = new SortQuestionControl(Course);
            plotTitleControl.Width = 984;
            plotTitleControl.Height = 728;
            
            // The element type is stored on the canvas rather than passed to CreateDesignerItem,
            // so it is assigned before the call.
            designerCanvas.designerItemType = TeacherAssistant.CoursewareEditor.Core.Model.DesignerItemType.TeachingTemplateElement;
           DesignerItem designerItem = designerCanvas.CreateDesignerItem(plotTitleControl);
            designerCanvas.SelectionService.CurrentSelection.Add(designerItem);
        }

        /// <summary>
        /// Runs when a rich text box in the element gains focus. It narrows the font tab to that
        /// single box.
        /// </summary>
        private void GotFocusCommandExecute(object obj)
        {
            var richBox = obj as RichTextBox;
            if (richBox != null)
            {
                // The focused box's DataContext is either the model itself or a
                // SortQuestionCtrlViewModel, whose Model is used instead. Any other context leaves
                // the panel untouched.
                var sortQuestionItem = richBox.DataContext as ImageContentViewModel;
                if (sortQuestionItem == null && richBox.DataContext is SortQuestionCtrlViewModel)
                {
                    sortQuestionItem = (richBox.DataContext as SortQuestionCtrlViewModel).Model;
                }

                if (sortQuestionItem != null)
                {
                    var ttpc = PropertyControlCache.GetInstance(sortQuestionItem.Course).GetControl(TeacherAssistant.CoursewareEditor.Core.Model.DesignerItemType.TeachingTemplateElement, sortQuestionItem.Course) as TeachingTemplatePropertyControl;
                    TabControl tabControl = ttpc.Content as TabControl;

                    // Only when tab 1 still holds the multi-box control is it cleared and
                    // replaced. It becomes a TextFontControl with the decoration-with-corner and
                    // alignment parts shown and plain decoration, super/subscript, line and
                    // paragraph height hidden. Repeated focus events reuse the existing
                    // TextFontControl.
                    if (((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                    {
                        var teachingTemplateTextFontControl = ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content as TeachingTemplateTextFontControl;
                        teachingTemplateTextFontControl.VM.FontVmList.Clear();
                        var textFontControl = new TextFontControl()
                        {
                            DataContext = new TeachingTemplateFontViewModel()
                        };
                        ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content = textFontControl;
                        (textFontControl.FindName("TextDecorationsTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Collapsed;
                        (textFontControl.FindName("TextDecorationsWithRightCornerTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Visible;
                        (textFontControl.FindName("SuperscriptTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Collapsed;
                        (textFontControl.FindName("SubscriptTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = Visibility.Collapsed;
                        (textFontControl.FindName("borderAlignment") as Border).Visibility = Visibility.Visible;
                        (textFontControl.FindName("LineHeightGrid") as Grid).Visibility = Visibility.Collapsed;
                        (textFontControl.FindName("ParagraphHeightGrid") as Grid).Visibility = Visibility.Collapsed;
                    }

                    // Tab 1 is assumed to hold a TextFontControl with a
                    // TeachingTemplateFontViewModel here, either from the swap above or from an
                    // earlier focus event.
                    var textDataContext = (TeachingTemplateFontViewModel)
                            ((((((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content) as TextFontControl).DataContext));

                    // The box's Tag carries its TextStyleModel, which supplies the font model
                    // bound below.
                    var textStyleModel = (richBox.Tag as TextStyleModel);

                    textDataContext.designerItem = sortQuestionItem.CurDesItem;
                    textDataContext.IsAutoCalInfo = false;
                    // AutoChangeFamily is switched off on the model still bound from before. Only
                    // then do the text box and font model from the Tag replace it.
                    textDataContext.FontModelValueModel.AutoChangeFamily = false;
                    textDataContext.richTextBox = richBox;
                    textDataContext.FontModelValueModel = textStyleModel.TextFontModel;
                }
            }
        }
    }
}
