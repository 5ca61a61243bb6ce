/*
 * Supplies the time-axis teaching template as a canvas element. InitControl places a new
 * TimeAxisControl on the page, and InitProperty binds a property panel to a selected item; that
 * panel is fetched from PropertyControlCache under DesignerItemType.ClassFeedback. Every method
 * reaches into the panel's TabControl by position: tab 0 is style, tab 1 is a ScrollViewer holding
 * a font editor, tab 2 is arrangement and tab 3 is animation. Tab 1 alternates between two
 * editors. InitProperty builds a TeachingTemplateTextFontControl covering several text boxes while
 * none of them has keyboard focus, and GotFocusCommandExecute puts in a single-box TextFontControl
 * when a box gains focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    /// <summary>
    /// Keeps no fields of its own. All state it touches lives in the designer item, the time-axis
    /// view model and the cached property panel.
    /// </summary>
    public class TimeAxis : TeacherAssistant.CoursewareEditor.BasicElementsFactory.ElementBase
    {
        /// <summary>
        /// Prepares the shared property panel for a time-axis item and returns it; item must be a
        /// DesignerItem whose Content is a TimeAxisControl. Repeated calls for the same item are
        /// tolerated, because the null checks on the focus commands skip rewiring and the event
        /// subscriptions are removed before being added.
        /// </summary>
        public override UserControl InitProperty(object item, Courseware Course)
        {
            DesignerItem mItem = item as DesignerItem;

            // The time-axis item keeps a fixed size: rotation and every resize handle are switched
            // off each time its properties are shown.
            mItem.AllowedRotate = false;
            mItem.CanResizeHeight = false;
            mItem.CanResizeWidth = false;
            mItem.ShowCenterResizer = false;
            mItem.ShowCornerResizer = false;

            // The panel comes from the per-course cache, so it still carries whatever tab contents
            // the previous call or a focus handler left in it. The code below checks those
            // contents before replacing them.
            TeachingTemplatePropertyControl ctrlPro = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.ClassFeedback, Course, null) as TeachingTemplatePropertyControl;
            TabControl tabCtrlPro = ctrlPro.Content as TabControl;

            TimeAxisControl timeAxisCtrl = (mItem.Content as TimeAxisControl);
            TimeAxisCtrlViewModel timeAxisCtrlVM = timeAxisCtrl.VM;
            if (timeAxisCtrlVM != null)
            {
                ctrlPro.DataContext = timeAxisCtrlVM;


                //属性界面的属性
                Control curCtrl;
                // Tab 0 holds the style template, which is bound to the same view model as the
                // panel itself.
                curCtrl = (tabCtrlPro.Items[0] as TabItem).Content as Control;
                curCtrl.DataContext = timeAxisCtrlVM;

                //获得小时间轴相关属性所对应的控件
                TimeAxisControl timeAxisControl = (mItem.Content as TimeAxisControl);
                // Course and CurDesItem are stored on the view model because the focus and
                // selection handlers receive only the view model or a text box. They rely on these
                // two values to find the cached panel and the designer item again.
                timeAxisControl.VM.Course = Course;
                timeAxisControl.VM.CurDesItem = mItem;
                if (timeAxisControl != null)
                {
                    //是否统一修改格式
                    if (timeAxisControl.VM.GotFocusCommand == null)
                    {
                        // This command makes focusing the whole control clear AutoChangeFontSize
                        // in the single-box font editor. The null check means it is wired once per
                        // view model.
                        timeAxisControl.VM.GotFocusCommand = new DelegateCommand<object>(TimeAxisControlGotFocusCommandExecute);
                        timeAxisControl.VM.UpdateBinding();
                    }
                    timeAxisControl.Focus();

                    //小时间轴模板描述
                    if (timeAxisControl.VM.TemplateDesVm.GotFocusCommand == null)
                    {
                        // The template description's GotFocusCommand also serves as the marker
                        // that the text-box commands and event handlers are already wired. A view
                        // model created by InitControl therefore skips this block.
                        timeAxisControl.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                        timeAxisControl.VM.TemplateDesVm.UpdateBinding();
                        foreach (TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity.ImageContentViewModel imgContent in timeAxisControl.VM.ImgContentList)
                        {
                            imgContent.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                            imgContent.UpdateBinding();
                        }
                        // Removing before adding leaves one subscription per handler. Delegates to
                        // the same method on the same TimeAxis instance compare equal, so repeated
                        // calls do not stack duplicates.
                        timeAxisControl.VM.AddImageContentEvent -= new EventHandler<EventArgs>(VM_AddImageContentEvent);
                        timeAxisControl.VM.AddImageContentEvent += new EventHandler<EventArgs>(VM_AddImageContentEvent);
                        timeAxisControl.VM.SelectedContentChangedEvent -= new EventHandler<EventArgs>(VM_SelectedContentChangedEvent);
                        timeAxisControl.VM.SelectedContentChangedEvent += new EventHandler<EventArgs>(VM_SelectedContentChangedEvent);

                    }

                    //属性面板属性
                    if (!timeAxisControl.TemplateDescriptionTextBox.IsKeyboardFocused &&
                        !timeAxisControl.SelectedTitleTextBox.IsKeyboardFocused &&
                        !timeAxisControl.SelectedContentTextBox.IsKeyboardFocused &&
                        !timeAxisControl.SelectedDescriptionTextBox.IsKeyboardFocused &&
                        (tabCtrlPro.Items[1] as TabItem).Content is System.Windows.Controls.ScrollViewer &&
                        ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
                    {
                        #region
                        // This rebuild is skipped while any of the four checked boxes has keyboard
                        // focus, so a focused box keeps the single-box editor. Otherwise the old
                        // editor's view model is detached from its text box and font model before
                        // the multi-box editor replaces it.
                        TextFontControl FontCtrl = ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                        ((FontCtrl.DataContext as TextFontViewModel).richTextBox) = null;
                        ((FontCtrl.DataContext as TextFontViewModel).FontModelValueModel) = null;
                        // A new multi-box editor is created on every rebuild rather than reusing
                        // the previous one.
                        TeachingTemplateTextFontControl teachControl = new TeachingTemplateTextFontControl();
                        // The order of entries is a contract: index 0 is the template description,
                        // then title 1, content 2, description 3 and node 4.
                        // VM_SelectedContentChangedEvent writes to indices 1 to 3 directly and
                        // finds the node entry by name, so reordering these adds breaks it.
                        List<TeachingTemplateFontViewModel> fontVmList = teachControl.VM.FontVmList;
                        TeachingTemplateFontViewModel modelVm = new TeachingTemplateFontViewModel();
                        modelVm.designerItem = mItem;
                        modelVm.IsAutoCalInfo = false;
                        modelVm.richTextBox = timeAxisControl.TemplateDescriptionTextBox;
                        modelVm.FontModelValueModel = timeAxisCtrlVM.TemplateDesVm.TextStyle.TextFontModel;
                        fontVmList.Add(modelVm);

                        // Entry-specific fonts are listed only when an image content is selected.
                        // With nothing selected the list holds just the template description, and
                        // VM_SelectedContentChangedEvent later finds no NodeTextBox entry and
                        // changes nothing.
                        if (timeAxisCtrlVM.SelectedImgContent != null)
                        {
                            TeachingTemplateFontViewModel titleFontVm = new TeachingTemplateFontViewModel();
                            titleFontVm.designerItem = mItem;
                            titleFontVm.IsAutoCalInfo = false;
                            titleFontVm.richTextBox = timeAxisControl.SelectedTitleTextBox;
                            titleFontVm.FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.TitleTextStyle.TextFontModel;
                            fontVmList.Add(titleFontVm);

                            TeachingTemplateFontViewModel contentFontVm = new TeachingTemplateFontViewModel();
                            contentFontVm.designerItem = mItem;
                            contentFontVm.IsAutoCalInfo = false;
                            contentFontVm.richTextBox = timeAxisControl.SelectedContentTextBox;
                            contentFontVm.FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.ContentTextStyle.TextFontModel;
                            fontVmList.Add(contentFontVm);

                            TeachingTemplateFontViewModel descriptionFontVm = new TeachingTemplateFontViewModel();
                            descriptionFontVm.designerItem = mItem;
                            descriptionFontVm.IsAutoCalInfo = false;
                            descriptionFontVm.richTextBox = timeAxisControl.SelectedDescriptionTextBox;
                            descriptionFontVm.FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.DescriptionTextStyle.TextFontModel;
                            fontVmList.Add(descriptionFontVm);

                            TeachingTemplateFontViewModel nodeFontVm = new TeachingTemplateFontViewModel();
                            nodeFontVm.designerItem = mItem;
                            nodeFontVm.IsAutoCalInfo = false;
                            nodeFontVm.richTextBox = timeAxisControl.SelectedNodeTextBox;
                            nodeFontVm.FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.NodeTextStyle.TextFontModel;
                            fontVmList.Add(nodeFontVm);
                        }
                        ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content = teachControl;
                        #endregion
                    }

                    //布局属性
                    ArrangementControl arrangeCtrl = ((tabCtrlPro.Items[2] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
                    // Tab 2's arrangement control gets a view model the first time it lacks one,
                    // and that view model is then reused; only its model is switched to the
                    // current item's arrangement model.
                    if (!((arrangeCtrl.DataContext) is ArrangementViewModel))
                    {
                        arrangeCtrl.DataContext = new ArrangementViewModel(Course);
                    }
                    ArrangementViewModel arrangeVM = arrangeCtrl.DataContext as ArrangementViewModel;
                    arrangeVM.ArrangementModel = mItem.ItemArrangementModel;
                    // The minimum width and height of 20 are written to the item's arrangement
                    // model on every call.
                    arrangeVM.ArrangementModel.ItemMinWidth = arrangeVM.ArrangementModel.ItemMinHeight = 20;

                    //动画（进入、退出、强调）属性
                    NewAnimationControl animationCtrl = ((tabCtrlPro.Items[3] as TabItem).Content as NewAnimationControl);
                    // Animation templates are initialised for the course before UpdateProperty
                    // refreshes tab 3.
                    animationCtrl.VM.InitAnimationTemplate(Course);
                    animationCtrl.VM.UpdateProperty();
                }
            }
            // The panel is returned even when the control's view model is null; in that case its
            // tabs stay as an earlier call left them.
            return ctrlPro;
        }

        /// <summary>
        /// Builds a fresh panel and places a new TimeAxisStyleTemplateControl in tab 0, whose
        /// content InitProperty later binds to the item's view model. Tabs 1 to 3 are left as
        /// TeachingTemplatePropertyControl creates them.
        /// </summary>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            TimeAxisStyleTemplateControl tc = new TimeAxisStyleTemplateControl();
            TeachingTemplatePropertyControl ctrlPro = new TeachingTemplatePropertyControl(Course);
            TabControl tabCtrlPro = ctrlPro.Content as TabControl;
            (tabCtrlPro.Items[0] as TabItem).Content = tc;
            return ctrlPro;
        }

        /// <summary>
        /// Adds a new time-axis item to the current page. Items already selected are marked
        /// unselected, the new control is wired and sized, and the created designer item is added
        /// to the selection.
        /// </summary>
        public override void InitControl(Courseware Course, object para = null)
        {
            DesignerCanvas designer = Course.CurrentPage.DesingerCanvas;
            designer.SelectionService.CurrentSelection.ForEach(s => { s.IsSelected = false; });//先取消已选择的控件

            TimeAxisControl tc = new TimeAxisControl(Course);
            {
                // The wiring repeats InitProperty's block. Because TemplateDesVm.GotFocusCommand
                // is set here, InitProperty later treats this view model as already wired.
                tc.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                tc.VM.TemplateDesVm.UpdateBinding();
                foreach (ImageContentViewModel item in tc.VM.ImgContentList)
                {
                    item.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                    item.UpdateBinding();
                }
                tc.VM.AddImageContentEvent -= new EventHandler<EventArgs>(VM_AddImageContentEvent);
                tc.VM.AddImageContentEvent += new EventHandler<EventArgs>(VM_AddImageContentEvent);
                tc.VM.SelectedContentChangedEvent -= new EventHandler<EventArgs>(VM_SelectedContentChangedEvent);
                tc.VM.SelectedContentChangedEvent += new EventHandler<EventArgs>(VM_SelectedContentChangedEvent);
                // The control starts at 984 by 728, and InitProperty disables every resize handle
                // on its item.
                tc.Width = 984;
                tc.Height = 728;
            }

            // The canvas item type is set before CreateDesignerItem, using the same ClassFeedback
            // type under which the property panel is cached.
            designer.designerItemType = DesignerItemType.ClassFeedback;
            DesignerItem curDesigner = designer.CreateDesignerItem(tc);
            designer.SelectionService.CurrentSelection.Add(curDesigner);
        }

        /// <summary>
        /// Expects the newly added ImageContentViewModel as sender. Entries added after the initial
        /// wiring then also switch the font panel when they gain focus.
        /// </summary>
        private void VM_AddImageContentEvent(object sender, EventArgs e)
        {
            ImageContentViewModel item = sender as ImageContentViewModel;
            {
                item.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                item.UpdateBinding();
            }
        }

        /// <summary>
        /// Keeps the multi-box font editor pointing at the newly selected timeline entry. It does
        /// nothing if tab 1 currently shows the single-box editor or if the list holds no node
        /// entry.
        /// </summary>
        private void VM_SelectedContentChangedEvent(object sender, EventArgs e)
        {
            TimeAxisCtrlViewModel timeAxisCtrlVM = sender as TimeAxisCtrlViewModel;
            if (timeAxisCtrlVM != null)
            {
                // The control is reached through CurDesItem, which InitProperty stored on the view
                // model.
                TimeAxisControl timeAxisControl = (timeAxisCtrlVM.CurDesItem.Content as TimeAxisControl);
                TeachingTemplatePropertyControl ctrlPro = PropertyControlCache.GetInstance(timeAxisCtrlVM.Course).GetControl(DesignerItemType.ClassFeedback, timeAxisCtrlVM.Course, null) as TeachingTemplatePropertyControl;
                TabControl tabCtrlPro = ctrlPro.Content as TabControl;
                if ((tabCtrlPro.Items[1] as TabItem).Content is System.Windows.Controls.ScrollViewer &&
                    ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                {
                    TeachingTemplateTextFontControl FontCtrl = ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content as TeachingTemplateTextFontControl;
                    // The node, title, content and description entries are re-pointed to the
                    // newly selected timeline entry when it changes.
                    TeachingTemplateFontViewModel teachVm = FontCtrl.VM.FontVmList.FirstOrDefault(t => (t.richTextBox != null && t.richTextBox.Name == "NodeTextBox"));
                    // The node entry is found by text-box name, while the title, content and
                    // description entries rely on positions 1 to 3 as InitProperty built them. For
                    // example, a list built with a selection holds five entries, and indices 1, 2
                    // and 3 are rebound here.
                    if (teachVm != null && timeAxisControl != null)
                    {
                        teachVm.richTextBox = timeAxisControl.SelectedNodeTextBox;
                        teachVm.FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.NodeTextStyle.TextFontModel;
                        FontCtrl.VM.FontVmList[1].richTextBox = timeAxisControl.SelectedTitleTextBox;
                        FontCtrl.VM.FontVmList[1].FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.TitleTextStyle.TextFontModel;
                        FontCtrl.VM.FontVmList[2].richTextBox = timeAxisControl.SelectedContentTextBox;
                        FontCtrl.VM.FontVmList[2].FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.ContentTextStyle.TextFontModel;
                        FontCtrl.VM.FontVmList[3].richTextBox = timeAxisControl.SelectedDescriptionTextBox;
                        FontCtrl.VM.FontVmList[3].FontModelValueModel = timeAxisCtrlVM.SelectedTimeAxisContent.DescriptionTextStyle.TextFontModel;
                    }
                }
            }
        }

        /// <summary>
        /// Switches tab 1 to a single-box editor for the text box that has just gained focus. It
        /// acts only when the box really holds keyboard focus.
        /// </summary>
        private void GotFocusCommandExecute(object obj)
        {
            RichTextBox ctrl = obj as RichTextBox;
            if(ctrl.IsKeyboardFocused)
            {
                Courseware Course = null;
                DesignerItem curDesigner = null;
                // The course and designer item come from the view model the box is bound to. That
                // is the whole time axis for the template description, or one timeline entry for
                // its fields; any other context leaves both null.
                if (ctrl.DataContext is TimeAxisCtrlViewModel)
                {
                    TimeAxisCtrlViewModel item = ctrl.DataContext as TimeAxisCtrlViewModel;
                    Course = item.Course;
                    curDesigner = item.CurDesItem;
                }
                else if (ctrl.DataContext is TimeAxisContentViewModel)
                {
                    TimeAxisContentViewModel item = ctrl.DataContext as TimeAxisContentViewModel;
                    Course = item.Course;
                    curDesigner = item.CurDesItem;
                }
                 TeachingTemplatePropertyControl ctrlPro = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.ClassFeedback, Course, null) as TeachingTemplatePropertyControl;
                 TabControl tabCtrlPro = ctrlPro.Content as TabControl;

                if (ctrl.DataContext != null)
                {
                    if ((tabCtrlPro.Items[1] as TabItem).Content is System.Windows.Controls.ScrollViewer &&
                        ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                    {
                        // The multi-box editor is replaced only when it is the one showing; a
                        // single-box editor already in place is reused and just rebound below. The
                        // new editor hides several toggle buttons and the line and paragraph
                        // spacing grids, and shows alignment and the right-corner decoration
                        // button.
                        TextFontControl FontCtrl = new TextFontControl();
                        FontCtrl.DataContext = new TeachingTemplateFontViewModel();
                        ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content = FontCtrl;
                        {
                            (FontCtrl.FindName("TextDecorationsTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                            (FontCtrl.FindName("TextDecorationsWithRightCornerTogBtn") as ToggleButton).Visibility = Visibility.Visible;
                            (FontCtrl.FindName("SuperscriptTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                            (FontCtrl.FindName("SubscriptTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                            (FontCtrl.FindName("borderAlignment") as Border).Visibility = Visibility.Visible;
                            (FontCtrl.FindName("LineHeightGrid") as Grid).Visibility = Visibility.Collapsed;//行高
                            (FontCtrl.FindName("ParagraphHeightGrid") as Grid).Visibility = Visibility.Collapsed;//段落间距
                        }
                    }
                    // Tab 1 is read again so the binding below works whether the editor was just
                    // created or was already there.
                    TeachingTemplateFontViewModel teachVm = (((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;
                    {

                        // The focused box's Tag must carry the TextStyleModel whose font model
                        // this editor will edit.
                        TextStyleModel textStyleSel = ctrl.Tag as TextStyleModel;
                        teachVm.designerItem = curDesigner;
                        teachVm.IsAutoCalInfo = false;
                        teachVm.richTextBox = ctrl;
                        teachVm.FontModelValueModel = textStyleSel.TextFontModel;
                        // This flag is set on the newly focused style's font model.
                        teachVm.FontModelValueModel.AutoChangeFamily = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the whole time-axis control gains focus. If tab 1 holds a TextFontControl,
        /// font-size auto-change is turned off on the font model that editor currently edits.
        /// </summary>
        private void TimeAxisControlGotFocusCommandExecute(object obj)
        {
            TimeAxisControl timeAxisControl = obj as TimeAxisControl;
            TimeAxisCtrlViewModel timeAxisCtrlVM = timeAxisControl.VM;
            TeachingTemplatePropertyControl ctrlPro = PropertyControlCache.GetInstance(timeAxisCtrlVM.Course).GetControl(DesignerItemType.ClassFeedback, timeAxisCtrlVM.Course, null) as TeachingTemplatePropertyControl;
            TabControl tabCtrlPro = ctrlPro.Content as TabControl;
            if ((tabCtrlPro.Items[1] as TabItem).Content is System.Windows.Controls.ScrollViewer &&
                ((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
            {
                TeachingTemplateFontViewModel teachVm = (((tabCtrlPro.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;
                teachVm.FontModelValueModel.AutoChangeFontSize = false;
            }
        }
    }
}
