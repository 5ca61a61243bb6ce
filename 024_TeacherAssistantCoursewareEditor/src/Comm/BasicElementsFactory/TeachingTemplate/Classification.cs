/*
 * Builds and drives the property panel for a classification template element on the courseware
 * canvas. InitControl places a new basket control on the current page, InitPropertyCache builds
 * the tabbed panel, and InitProperty binds the cached panel to the selected item's view model and
 * wires focus commands and events. The font tab alternates between two editors: SelectMultRichBox
 * installs one that edits all of the item's text boxes together, while GotFocusCommandExecute
 * swaps in a single-box editor bound to whichever rich text box got focus. The code expects tab 0
 * to hold the style template, tab 1 a font ScrollViewer, tab 2 arrangement and tab 3 animation.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Collections.Generic;
    using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.Interface;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using TeacherAssistant.CoursewareEditor.Core;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
    using TeacherAssistant.CoursewareEditor.Core.Model;
    using TeacherAssistant.CoursewareEditor.Cache;
    using TeacherAssistant.CoursewareEditor.CommonUtils;
    using System.Windows;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.View;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
    using System;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
    using TeacherAssistant.CoursewareEditor.Model;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
    using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Enum;
    using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

    public class Classification : ElementBase
    {
        static Action<ISelectable> selectMultRichBoxEvent = null;
        /// <summary>
        /// Called when an item is selected. It locks rotation and resizing, binds the cached panel
        /// to the item's view model and, on the first call for that view model, attaches the focus
        /// commands.
        /// </summary>
        public override UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;
            designerItem.AllowedRotate = false;
            designerItem.CanResizeHeight = false;
            designerItem.CanResizeWidth = false;
            designerItem.ShowCenterResizer = false;
            designerItem.ShowCornerResizer = false;
            var cacheControl = (PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.ClassificationControl, Course) as TeachingTemplatePropertyControl);
            TabControl propertyBox = cacheControl.Content as TabControl;
            var viewModel = (designerItem.Content as ClassificationBasketControl).VM;
            // With no view model the panel is returned unchanged, keeping whatever DataContext it
            // had from the previous item.
            if (viewModel == null)
            {
                return cacheControl;
            }
            cacheControl.DataContext = viewModel;
            Control classificationStyleTemplateControl = (propertyBox.Items[0] as TabItem).Content as Control;
            classificationStyleTemplateControl.DataContext = viewModel;
            var control = designerItem.Content as ClassificationBasketControl;
            viewModel.Course = Course;
            viewModel.SetCurDesItem(designerItem);
            if (control != null)
            {
                // GotFocusCommand doubles as a first-time marker. It is null only until this block
                // runs, so the SelectMultRichBox subscription is added once per view model rather
                // than on every selection.
                if (control.VM.GotFocusCommand == null)
                {
                    control.VM.SelectMultRichBoxEvent += SelectMultRichBox;
                    control.VM.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                    control.VM.UpdateBinding();
                    foreach (var classificationItemViewModel in control.VM.ImgContentList)
                    {
                        //防止多次添加，因为viewmodel重新加载时，两次Deserialized特殊处理，所以都会执行。
                        control.VM.AddImageContentEvent -= VM_AddImageContentEvent;
                        // Because this sits inside the loop, the handler is attached only when
                        // ImgContentList has at least one item.
                        control.VM.AddImageContentEvent += VM_AddImageContentEvent;

                        #region 单选分类，因为加载xaml时matrix都还没有初始化，所以在这里更新binding。
                        classificationItemViewModel.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                        classificationItemViewModel.UpdateBinding();

                        // Content items nested in each category get the same command, so focusing
                        // any box routes to GotFocusCommandExecute.
                        foreach (var ContentItemViewModel in classificationItemViewModel.ImgContentList)
                        {
                            ContentItemViewModel.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                            ContentItemViewModel.UpdateBinding();
                        }
                        #endregion
                    }

                }
                //如果作为整体点中了，置焦点方便选中第一个多文本框。
                control.Focus();
                // This runs on every selection, so the font tab starts in the multi-box editor
                // even if a single box was being edited before.
                SelectMultRichBox(designerItem, Course);
            }

            //输出布局tabItem
            {
                #region 区块对齐tabItem
                var arrangementViewer = (propertyBox.Items[2] as TabItem).Content as ScrollViewer;
                // The arrangement view model is created once and reused. Later calls only point it
                // at the current item's ArrangementModel.
                if (!((arrangementViewer.Content as ArrangementControl).DataContext is ArrangementViewModel))
                {
                    (arrangementViewer.Content as ArrangementControl).DataContext = new ArrangementViewModel(Course);
                }

                var arrangementVm = (arrangementViewer.Content as ArrangementControl).DataContext as ArrangementViewModel;
                arrangementVm.ArrangementModel = designerItem.ItemArrangementModel;                    
                // Both minimums are set to 20 again each time the panel is bound.
                arrangementVm.ArrangementModel.ItemMinWidth = arrangementVm.ArrangementModel.ItemMinHeight = 20;

                #endregion

                #region 动画
                TabItem tabItem = propertyBox.Items[3] as TabItem;
                NewAnimationControl animationControl = tabItem.Content as NewAnimationControl;
                // Animation settings are reloaded for the course and refreshed on every selection.
                animationControl.VM.InitAnimationTemplate(Course);
                animationControl.VM.UpdateProperty();
                #endregion
            }
            return cacheControl;

        }

        /// <summary>
        /// Repeats the panel binding from InitProperty because it is also raised through the view
        /// model's SelectMultRichBoxEvent. It then replaces the font tab with an editor covering
        /// the top text box, each category title and, in separation mode, every content box.
        /// </summary>
        private void SelectMultRichBox(DesignerItem designerItem, Courseware Course)
        {
            var cacheControl = (PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.ClassificationControl, Course) as TeachingTemplatePropertyControl);
            TabControl propertyBox = cacheControl.Content as TabControl;
            var viewModel = (designerItem.Content as ClassificationBasketControl).VM;
            if (viewModel == null)
            {
                return;
            }
            cacheControl.DataContext = viewModel;
            Control classificationStyleTemplateControl = (propertyBox.Items[0] as TabItem).Content as Control;
            classificationStyleTemplateControl.DataContext = viewModel;
            var control = designerItem.Content as ClassificationBasketControl;
            viewModel.Course = Course;

            //判断是不是富文本编辑器属性tabItem，是的话释放controlCache，重赋值
            var fontViewer = (propertyBox.Items[1] as TabItem).Content as ScrollViewer;
            // A TextFontControl here means GotFocusCommandExecute last installed the single-box
            // editor. Its view model is detached from the old rich text box and font model before
            // the control is dropped.
            if (fontViewer.Content is TextFontControl)
            {
                var textFontControl = fontViewer.Content as TextFontControl;
                (textFontControl.DataContext as TextFontViewModel).richTextBox = null;
                (textFontControl.DataContext as TextFontViewModel).FontModelValueModel = null; 
            }
            TeachingTemplateTextFontControl templateFontControl = new TeachingTemplateTextFontControl();
            List<TeachingTemplateFontViewModel> fontVmList = templateFontControl.VM.FontVmList;
            fontVmList.Add(new TeachingTemplateFontViewModel()
            {
                designerItem = designerItem,
                IsAutoCalInfo = false,
                richTextBox = control.PublicTopTextBox,
                FontModelValueModel = viewModel.TitleTextStyle.TextFontModel
            });
            // Entries are in a fixed order: the top box first, then one per category title.
            // DefaultNum must not exceed PublicTitleTextBox or ImgContentList. With DefaultNum 3
            // the list has 4 entries before any content boxes.
            for (int i = 0; i < viewModel.DefaultNum; i++)
            {
                fontVmList.Add(new TeachingTemplateFontViewModel()
                {
                    designerItem = designerItem,
                    IsAutoCalInfo = false,
                    richTextBox = control.PublicTitleTextBox[i],
                    FontModelValueModel = viewModel.ImgContentList[i].TitleTextStyle.TextFontModel
                });
            }
            // Content boxes are added only in Separation mode; in other modes the editor covers
            // just the top box and the titles.
            if (viewModel.DisplayMode == TeachingTemplateEnum.TemplateType.Separation)
            {
                for (int i = 0; i < viewModel.DefaultNum; i++)
                {
                    ClassificationItem ci = viewModel.ImgContentList[i];
                    // UpdateLayout makes the ListBox generate its item containers, so
                    // ContainerFromItem below can find them instead of returning null.
                    control.PublicListBox[i].UpdateLayout();

                    foreach (var item1 in ci.ImgContentList)
                    {
                        // Each content box is reached through its ListBoxItem's template by the
                        // name ContentTextBox. Items whose presenter is not found, or whose named
                        // element is not a RichTextBox, are left out of the editor.
                        ListBoxItem item = control.PublicListBox[i].ItemContainerGenerator.ContainerFromItem(item1) as ListBoxItem;
                        //获取整个item数据模板对应控件
                        var presenter = Utils.FindVisualChild<ContentPresenter>(item);
                        //找到指定名称控件
                        if (presenter != null)
                        {
                            var textBlock = presenter.ContentTemplate.FindName("ContentTextBox", presenter);
                            RichTextBox richTextBox = textBlock as RichTextBox;
                            if (richTextBox != null)
                            {
                                fontVmList.Add(new TeachingTemplateFontViewModel()
                                {
                                    designerItem = designerItem,
                                    IsAutoCalInfo = false,
                                    richTextBox = richTextBox,
                                    FontModelValueModel = item1.TitleTextStyle.TextFontModel
                                });
                            }
                        }
                    }
                }
            }
            // Assigning the new control replaces whichever editor was in the tab.
            // GotFocusCommandExecute checks for this type to know when to swap back.
            fontViewer.Content = templateFontControl;      
        }
        /// <summary>
        /// Builds the tabbed panel. Only tab 0's content is set here, with the style template
        /// control that InitProperty later binds; the other tabs stay as
        /// TeachingTemplatePropertyControl creates them.
        /// </summary>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            
            TeachingTemplatePropertyControl cacheControl = new TeachingTemplatePropertyControl(Course);
            TabControl propertyBox = cacheControl.Content as TabControl;
            (propertyBox.Items[0] as TabItem).Content = new ClassificationStyleTemplateControl();

            return cacheControl;
        }
        public override void InitControl(Courseware Course, object para = null)
        {
            var canvas = Course.CurrentPage.DesingerCanvas;
            // Clears the existing selection so the new item ends up as the only selected one.
            canvas.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
            ClassificationBasketControl content = new ClassificationBasketControl(Course);
            content.Width = 984;
            content.Height = 728;
            
            // The item type is set on the canvas before CreateDesignerItem, which receives only
            // the content control.
            canvas.designerItemType = DesignerItemType.ClassificationControl;
            var designer = canvas.CreateDesignerItem(content);
            canvas.SelectionService.CurrentSelection.Add(designer);
        }
         /// <summary>
        /// 添加VM_AddImageContentEvent方法，焦点跟随添加内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void VM_AddImageContentEvent(object sender, EventArgs e)
        {
            // Treats the sender of AddImageContentEvent like a focused box. If it is a RichTextBox
            // with a ClassificationItemModel, the font tab switches to it.
            GotFocusCommandExecute(sender);
        }
        /// <summary>
        /// Handles focus on a single rich text box. Only boxes whose DataContext is a
        /// ClassificationItemModel are handled; any other input is ignored. The panel is looked up
        /// through the item's own Course.
        /// </summary>
        private void GotFocusCommandExecute(object obj)
        {
            var richTextBox = obj as RichTextBox;
            if (richTextBox != null)
            {
                var classificationItem = richTextBox.DataContext as ClassificationItemModel;
                if (classificationItem != null)
                {
                    #region tabitem2文本编辑器属性
                    var cacheControl = (PropertyControlCache.GetInstance(classificationItem.Course).GetControl(DesignerItemType.ClassificationControl, classificationItem.Course) as TeachingTemplatePropertyControl);
                    TabControl propertyBox = cacheControl.Content as TabControl;
                    var scrollViewer = (propertyBox.Items[1] as TabItem).Content as ScrollViewer;
                    // Swaps the multi-box editor back to a single-box TextFontControl with a fresh
                    // view model. When a single-box editor is already present, it is reused and
                    // only rebound below.
                    if (scrollViewer.Content is TeachingTemplateTextFontControl)
                    {
                        var textFontControl = new TextFontControl();
                        textFontControl.DataContext = new TeachingTemplateFontViewModel();
                        scrollViewer.Content = textFontControl;
                        #region Studio特殊控制

                        ((ToggleButton)textFontControl.FindName("TextDecorationsTogBtn")).Visibility = Visibility.Collapsed;
                        ((ToggleButton)textFontControl.FindName("TextDecorationsWithRightCornerTogBtn")).Visibility = Visibility.Visible;
                        ((ToggleButton)textFontControl.FindName("SuperscriptTogBtn")).Visibility = Visibility.Collapsed;
                        ((ToggleButton)textFontControl.FindName("SubscriptTogBtn")).Visibility = Visibility.Collapsed;
                        ((Border)textFontControl.FindName("borderAlignment")).Visibility = System.Windows.Visibility.Visible;
                        ((Grid)textFontControl.FindName("LineHeightGrid")).Visibility = Visibility.Collapsed;
                        ((Grid)textFontControl.FindName("ParagraphHeightGrid")).Visibility = Visibility.Collapsed;
                        #endregion
                    }

                    var viewModel = ((propertyBox.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                    var textFontModelVm = (TeachingTemplateFontViewModel)viewModel.DataContext;
                    // The box's Tag is expected to carry its TextStyleModel, whose TextFontModel
                    // becomes the font being edited.
                    var textStyleModel = richTextBox.Tag as TextStyleModel;
                    textFontModelVm.designerItem = classificationItem.CurDesItem;
                    textFontModelVm.IsAutoCalInfo = false;
                    // AutoChangeFamily is turned off on the font model the view model holds at
                    // this moment, before that model is replaced with the focused box's model.
                    textFontModelVm.FontModelValueModel.AutoChangeFamily = false;
                    textFontModelVm.richTextBox = richTextBox;
                    textFontModelVm.FontModelValueModel = textStyleModel.TextFontModel;
                    #endregion
                }
            }
        }
    }
}
