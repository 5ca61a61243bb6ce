/*
 * Creates the flop teaching-template element on a courseware page and connects it to the shared
 * tabbed property panel. InitControl places a new FlopControl on the current canvas, and
 * InitPropertyCache builds a panel with a FlopStyleTemplateControl in its first tab. InitProperty
 * binds that panel to the chosen item each time it runs. Got-focus commands are attached to the
 * template description and to the front and back of each image content, so focusing a rich text
 * box lets GotFocusCommandExecute point the text-style tab at that box's font model. All handlers
 * fetch the same panel from PropertyControlCache under DesignerItemType.Flop and index its tabs as
 * template (0), text style (1), layout (2) and animation (3).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    /// <summary>
    /// Element factory for the flop template; overrides the property, property-cache and
    /// control-creation hooks of ElementBase.
    /// </summary>
    public class Flop : TeacherAssistant.CoursewareEditor.BasicElementsFactory.ElementBase
    {
        /// <summary>
        /// Expects item to be a DesignerItem whose Content is a FlopControl, and returns the cached
        /// property panel after its tabs are bound to that item.
        /// </summary>
        public override UserControl InitProperty(object item, TeacherAssistant.CoursewareEditor.PageManager.Courseware Course)
        {
            DesignerItem o = item as DesignerItem;
            //属性区
            o.AllowedRotate = false;
            // With rotation and every resize handle turned off, the element keeps the 984 x 728
            // size that InitControl gives it.
            o.CanResizeHeight = false;
            o.CanResizeWidth = false;
            o.ShowCenterResizer = false;
            o.ShowCornerResizer = false;

            TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate.TeachingTemplatePropertyControl propertyControl;
            // The panel comes from the per-course cache, so the focus handlers below, which fetch
            // it again through vm.Course, change this same instance.
            propertyControl = PropertyControlCache.GetInstance(Course).GetControl(Core.Model.DesignerItemType.Flop, Course, null) as TeachingTemplatePropertyControl;
            TabControl tabControl = propertyControl.Content as TabControl;


            //绑定点位单元模型至属性区
            FlopCtrlViewModel vm = ((o.Content) as FlopControl).VM;

            // The pattern test is false for a null view model, so nothing is bound when the
            // content holds no view model.
            if (vm is FlopCtrlViewModel)
            {
                propertyControl.DataContext = vm;

                // Tab 0 holds the FlopStyleTemplateControl that InitPropertyCache installed, and
                // it shares the flop's view model with the panel.
                Control control = (tabControl.Items[0] as TabItem).Content as Control;
                control.DataContext = vm;
                

                //添加文本输入框获得焦点通知命令
                FlopControl flopCtrl = (o.Content) as FlopControl;

                // The focus handlers receive only a control or a text box, so the course and the
                // designer item are stored on the view model for them to read back.
                flopCtrl.VM.Course = Course;

                flopCtrl.VM.CurDesItem = o;

                if (flopCtrl != null)
                {

                    // InitControl never sets this command, so the first InitProperty on each flop
                    // attaches it, and the null check keeps it from being replaced on later
                    // selections.
                    if (flopCtrl.VM.GotFocusCommand == null)
                    {
                        flopCtrl.VM.GotFocusCommand = new DelegateCommand<object>(FlopControlGotFocusCommandExecute);

                        flopCtrl.VM.UpdateBinding();
                    }

                    // Focus is requested only after the flop-level command is in place.
                    flopCtrl.Focus();

                    // InitControl already attaches the description command, so this block only
                    // runs for a FlopControl whose view models did not pass through InitControl.
                    if (flopCtrl.VM.TemplateDesVm.GotFocusCommand == null)
                    {
                        flopCtrl.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

                        flopCtrl.VM.TemplateDesVm.UpdateBinding();

                        // Each entry is cast to FlopContentViewModel to reach its back face, and
                        // front and back get the same handler.
                        foreach (ImageContentViewModel imgVM in flopCtrl.VM.ImgContentList)
                        {
                            imgVM.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

                            imgVM.UpdateBinding();

                            (imgVM as FlopContentViewModel).BackImgContent.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

                            (imgVM as FlopContentViewModel).BackImgContent.UpdateBinding();
                        }

                        // Removing before adding keeps at most one subscription from this factory
                        // instance however often the block runs; removing a handler that is not
                        // subscribed does nothing.
                        flopCtrl.VM.AddImageContentEvent -= new EventHandler<EventArgs>(VM_AddImageContentEvent);
                        flopCtrl.VM.AddImageContentEvent += new EventHandler<EventArgs>(VM_AddImageContentEvent);
                    }


                    // The style tab is rebuilt only when none of the four checked text boxes has
                    // keyboard focus and tab 1 still holds the single-box TextFontControl; while a
                    // box is focused, GotFocusCommandExecute has already aimed the tab at it.
                    if (!flopCtrl.TemplateDescriptionTextBox.IsKeyboardFocused && !flopCtrl.SelectedTitleTextBox.IsKeyboardFocused && !flopCtrl.SelectedContentTextBox.IsKeyboardFocused && !flopCtrl.SelectedDescriptionTextBox.IsKeyboardFocused
                        && (tabControl.Items[1] as TabItem).Content is ScrollViewer && ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
                    {
                        {
                            // The old font view model's text box and font model are cleared before
                            // the control is swapped out, so it keeps no link to the box it last
                            // edited.
                            TextFontControl featureControl = ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                            (featureControl.DataContext as TextFontViewModel).richTextBox = null;

                            (featureControl.DataContext as TextFontViewModel).FontModelValueModel = null;

                            // The group control holds one font view model per text box. With a
                            // selected card that has a back face it gets 1 + 3 + 3 = 7 entries.
                            // With no selection it has only the description entry.
                            TeachingTemplateTextFontControl textFontControl = new TeachingTemplateTextFontControl();

                            textFontControl.VM.FontVmList.Add(
                                new TeachingTemplateFontViewModel
                                {
                                    designerItem = o,
                                    IsAutoCalInfo = false,
                                    richTextBox = flopCtrl.TemplateDescriptionTextBox,
                                    FontModelValueModel = flopCtrl.VM.TemplateDesVm.TextStyle.TextFontModel
                                });

                            // The title, content and description boxes of the selected card are
                            // added only when a card is selected.
                            if (flopCtrl.VM.SelectedImgContent != null)
                            {
                                textFontControl.VM.FontVmList.Add(
                                    new TeachingTemplateFontViewModel
                                    {
                                        designerItem = o,
                                        IsAutoCalInfo = false,
                                        richTextBox = flopCtrl.SelectedTitleTextBox,
                                        FontModelValueModel = flopCtrl.VM.SelectedImgContent.TitleTextStyle.TextFontModel
                                    });

                                textFontControl.VM.FontVmList.Add(
                                    new TeachingTemplateFontViewModel
                                    {
                                        designerItem = o,
                                        IsAutoCalInfo = false,
                                        richTextBox = flopCtrl.SelectedContentTextBox,
                                        FontModelValueModel = flopCtrl.VM.SelectedImgContent.ContentTextStyle.TextFontModel
                                    });

                                textFontControl.VM.FontVmList.Add(
                                    new TeachingTemplateFontViewModel
                                    {
                                        designerItem = o,
                                        IsAutoCalInfo = false,
                                        richTextBox = flopCtrl.SelectedDescriptionTextBox,
                                        FontModelValueModel = flopCtrl.VM.SelectedImgContent.DescriptionTextStyle.TextFontModel
                                    });

                                // The three back-face boxes are added only when the selected flop
                                // content has a back.
                                if (flopCtrl.VM.SelectedFlopContent.BackImgContent != null)
                                {
                                    textFontControl.VM.FontVmList.Add(
                                        new TeachingTemplateFontViewModel
                                        {
                                            designerItem = o,
                                            IsAutoCalInfo = false,
                                            richTextBox = flopCtrl.SelectedBackTitleTextBox,
                                            FontModelValueModel = flopCtrl.VM.SelectedFlopContent.BackImgContent.TitleTextStyle.TextFontModel
                                        });

                                    textFontControl.VM.FontVmList.Add(
                                        new TeachingTemplateFontViewModel
                                        {
                                            designerItem = o,
                                            IsAutoCalInfo = false,
                                            richTextBox = flopCtrl.SelectedBackContentTextBox,
                                            FontModelValueModel = flopCtrl.VM.SelectedFlopContent.BackImgContent.ContentTextStyle.TextFontModel
                                        });

                                    textFontControl.VM.FontVmList.Add(
                                        new TeachingTemplateFontViewModel
                                        {
                                            designerItem = o,
                                            IsAutoCalInfo = false,
                                            richTextBox = flopCtrl.SelectedBackDescriptionTextBox,
                                            FontModelValueModel = flopCtrl.VM.SelectedFlopContent.BackImgContent.DescriptionTextStyle.TextFontModel
                                        });
                                }

                            }

                            ((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content = textFontControl;
                        }
                    }
                }

                //布局区
                ContentControl propertyControlContentControl = (tabControl.Items[2] as TabItem).Content as ContentControl;
                // Tab 2 holds the layout editor inside a ContentControl.
                var contentControl = propertyControlContentControl.Content as ArrangementControl;
                // The ArrangementViewModel is created once per layout control and then reused,
                // with only its model switched to the current item's.
                if (!(contentControl.DataContext is ArrangementViewModel))
                    contentControl.DataContext = new ArrangementViewModel(Course);
                var arrangementViewModel = contentControl.DataContext as ArrangementViewModel;
                arrangementViewModel.ArrangementModel = o.ItemArrangementModel;
                // Sets a minimum width and height of 20 on the item's arrangement model.
                arrangementViewModel.ArrangementModel.ItemMinWidth = arrangementViewModel.ArrangementModel.ItemMinHeight = 20;

                //播放过渡区
                var viewAnimation = (tabControl.Items[3] as TabItem).Content as NewAnimationControl;

                // Tab 3 reloads the animation templates for this course and then refreshes its
                // properties for the current selection.
                viewAnimation.VM.InitAnimationTemplate(Course);

                viewAnimation.VM.UpdateProperty();
            }


            return propertyControl;
        }

        /// <summary>
        /// Builds a new TeachingTemplatePropertyControl for the course and puts the flop style
        /// template into its first tab; the other tabs stay as that control builds them.
        /// </summary>
        public override UserControl InitPropertyCache(TeacherAssistant.CoursewareEditor.PageManager.Courseware Course)
        {
            TeachingTemplatePropertyControl propertyControl = new TeachingTemplatePropertyControl(Course);

            TabControl tabControl = propertyControl.Content as TabControl;

            (tabControl.Items[0] as TabItem).Content = new FlopStyleTemplateControl();
            return propertyControl;
        }

        /// <summary>
        /// Adds a new flop to the current page. It clears the selection flags, builds the control
        /// and its focus commands, sets its size, creates the designer item and selects it.
        /// </summary>
        public override void InitControl(TeacherAssistant.CoursewareEditor.PageManager.Courseware Course, object para = null)
        {
            DesignerCanvas designer = Course.CurrentPage.DesingerCanvas;

            // Only the IsSelected flags are cleared here; the new item is then added to
            // CurrentSelection.
            designer.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);

            FlopControl flopCtrl = new FlopControl(Course);

            // The description and each front and back image content get the text-box focus
            // command. The flop-level command is left for InitProperty to attach.
            flopCtrl.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

            flopCtrl.VM.TemplateDesVm.UpdateBinding();

            foreach (ImageContentViewModel imgVM in flopCtrl.VM.ImgContentList)
            {
                imgVM.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

                imgVM.UpdateBinding();

                (imgVM as FlopContentViewModel).BackImgContent.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

                (imgVM as FlopContentViewModel).BackImgContent.UpdateBinding();
            }

            // Subscribes so that image contents added later get the same commands (see
            // VM_AddImageContentEvent).
            flopCtrl.VM.AddImageContentEvent -= new System.EventHandler<EventArgs>(VM_AddImageContentEvent);
            flopCtrl.VM.AddImageContentEvent += new System.EventHandler<EventArgs>(VM_AddImageContentEvent);

            // Fixed size; InitProperty later turns off every resize handle.
            flopCtrl.Width = 984;
            flopCtrl.Height = 728;

            // The canvas records the Flop type before CreateDesignerItem wraps the control.
            designer.designerItemType = Core.Model.DesignerItemType.Flop;
            DesignerItem item = designer.CreateDesignerItem(flopCtrl);
            designer.SelectionService.CurrentSelection.Add(item);
        }

        //添加图片通知命令执行
        private void VM_AddImageContentEvent(object sender, EventArgs e)
        {
            // The sender is the newly added image content view model, not the FlopCtrlViewModel,
            // and it is wired exactly as InitControl wires existing contents.
            ImageContentViewModel imgVM = sender as ImageContentViewModel;

            imgVM.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

            imgVM.UpdateBinding();

            (imgVM as FlopContentViewModel).BackImgContent.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

            (imgVM as FlopContentViewModel).BackImgContent.UpdateBinding();
        }

        //文本输入框获得焦点通知命令
        private void GotFocusCommandExecute(object obj)
        {
            // obj is the rich text box that raised the command. Its DataContext is expected to be
            // the FlopCtrlViewModel and its Tag the TextStyleModel it edits.
            RichTextBox richTextBox = obj as RichTextBox;

            // Runs only while the box truly holds keyboard focus.
            if (richTextBox.IsKeyboardFocused)
            {
                FlopCtrlViewModel vm = richTextBox.DataContext as FlopCtrlViewModel;

                TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate.TeachingTemplatePropertyControl propertyControl;
                // vm.Course was stored by InitProperty, so this returns the same cached panel that
                // InitProperty bound.
                propertyControl = PropertyControlCache.GetInstance(vm.Course).GetControl(Core.Model.DesignerItemType.Flop, vm.Course, null) as TeachingTemplatePropertyControl;
                TabControl tabControl = propertyControl.Content as TabControl;

                if (vm != null)
                {
                    //更新样式区
                    if(((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                    {
                        // If tab 1 still shows the group control built by InitProperty, it is
                        // replaced with a single-box TextFontControl. Some buttons are then hidden
                        // and others shown: plain decorations, superscript, subscript, line height
                        // and paragraph height are collapsed, while right-corner decorations and
                        // the alignment border are made visible.
                        TextFontControl featureControl = new TextFontControl() { DataContext = new TeachingTemplateFontViewModel() };
                        (((tabControl.Items[1] as TabItem).Content) as ScrollViewer).Content = featureControl;

                        (featureControl.FindName("TextDecorationsTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                        (featureControl.FindName("TextDecorationsWithRightCornerTogBtn") as ToggleButton).Visibility = Visibility.Visible;
                        (featureControl.FindName("SuperscriptTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                        (featureControl.FindName("SubscriptTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                        (featureControl.FindName("borderAlignment") as Border).Visibility = Visibility.Visible;
                        (featureControl.FindName("LineHeightGrid") as Grid).Visibility = Visibility.Collapsed;
                        (featureControl.FindName("ParagraphHeightGrid") as Grid).Visibility = Visibility.Collapsed;
                    }

                    // Whatever was there before, tab 1 now holds a TextFontControl whose
                    // DataContext is a TeachingTemplateFontViewModel.
                    TeachingTemplateFontViewModel featureCtrl = ((((tabControl.Items[1] as TabItem).Content) as ScrollViewer).Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;

                    TextStyleModel textStyleModel = richTextBox.Tag as TextStyleModel;

                    featureCtrl.designerItem = vm.CurDesItem;
                    featureCtrl.IsAutoCalInfo = false;
                    // AutoChangeFamily is turned off on the model the view model holds now, before
                    // the next steps swap in the focused box's model.
                    featureCtrl.FontModelValueModel.AutoChangeFamily = false;
                    featureCtrl.richTextBox = richTextBox;
                    // Style edits made in tab 1 now go to the focused box's text font model.
                    featureCtrl.FontModelValueModel = textStyleModel.TextFontModel;
                }
            }
        }

        /// <summary>
        /// obj is the FlopControl. When tab 1 holds a TextFontControl, AutoChangeFontSize is turned
        /// off on its current font model.
        /// </summary>
        private void FlopControlGotFocusCommandExecute(object obj)
        {
            FlopControl flopCtrl = obj as FlopControl;

            FlopCtrlViewModel vm = flopCtrl.VM;

            TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate.TeachingTemplatePropertyControl propertyControl;
            propertyControl = PropertyControlCache.GetInstance(vm.Course).GetControl(Core.Model.DesignerItemType.Flop, vm.Course, null) as TeachingTemplatePropertyControl;
            TabControl tabControl = propertyControl.Content as TabControl;

            //更新样式区
            if (((tabControl.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
            {
                TeachingTemplateFontViewModel featureCtrl = ((((tabControl.Items[1] as TabItem).Content) as ScrollViewer).Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;

                featureCtrl.FontModelValueModel.AutoChangeFontSize = false;
            }
        }

    }
}
