/*
 * Supplies the gallery element for the courseware designer: it places a gallery control on the
 * current page and fills the property panel when a gallery is selected or one of its text boxes
 * gains focus. InitControl builds a fixed-size gallery, gives its description and every image
 * entry a focus command, and selects the new item. InitProperty locks the item's rotation and
 * resizing and binds the panel's four tabs (template, text font, arrangement, animation) to the
 * gallery's view model. The text font tab switches between a multi-box editor, built when the
 * gallery is selected, and a single-box editor that GotFocusCommandExecute installs for the
 * focused rich text box. Every handler fetches the panel from PropertyControlCache for the gallery
 * type and courseware, then rebinds it rather than building a new one.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using System.Windows;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    public class Gallery : ElementBase
    {
        /// <summary>
        /// item must be a DesignerItem whose Content is a GalleryControl. The cached panel is
        /// always returned; when the gallery's view model is null it comes back without any
        /// rebinding.
        /// </summary>
        public override System.Windows.Controls.UserControl InitProperty(object item, PageManager.Courseware Course)
        {
            DesignerItem designerItem = item as DesignerItem;
            // Rotation and every resize handle are switched off each time the gallery is selected,
            // so it keeps the 984 by 728 size set in InitControl.
            designerItem.AllowedRotate = false;
            designerItem.CanResizeHeight = false;
            designerItem.CanResizeWidth = false;
            designerItem.ShowCenterResizer = false;
            designerItem.ShowCornerResizer = false;
            TeachingTemplatePropertyControl tempCtrl = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Gallery, Course) as TeachingTemplatePropertyControl;
            TabControl tabcontrol = tempCtrl.Content as TabControl;
            GalleryCtrlViewModel _galleryFactoryVm = (designerItem.Content as GalleryControl).VM;
            if (_galleryFactoryVm != null)
            {
                // Both the panel and the template tab take the gallery's view model, so the
                // template tab edits whichever gallery was selected last.
                tempCtrl.DataContext = _galleryFactoryVm;
                Control templateControl = (tabcontrol.Items[0] as TabItem).Content as Control;
                templateControl.DataContext = _galleryFactoryVm;

                GalleryControl galleryControl = designerItem.Content as GalleryControl;
                // The focus handlers receive only the control or the text box, so they read the
                // courseware and the designer item back from these two properties.
                _galleryFactoryVm.Course = Course;
                _galleryFactoryVm.CurDesItem = designerItem; 
                if (galleryControl != null)
                {
                    // The null check stops the command from being rebuilt on every selection;
                    // UpdateBinding is called right after each assignment.
                    if (galleryControl.VM.GotFocusCommand == null)
                    {
                        galleryControl.VM.GotFocusCommand = new DelegateCommand<object>(GalleryControlGotFocusCommandExecute);
                        galleryControl.VM.UpdateBinding();
                    }

                    galleryControl.Focus();

                    // A gallery whose description view model has no command yet gets the same
                    // wiring InitControl does. A gallery that is already wired is skipped as a
                    // whole, including its image entries.
                    if (galleryControl.VM.TemplateDesVm.GotFocusCommand == null)
                    {
                        galleryControl.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                        galleryControl.VM.TemplateDesVm.UpdateBinding();

                        foreach (ImageContentViewModel imgContent in galleryControl.VM.ImgContentList)
                        {
                            imgContent.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                            imgContent.UpdateBinding();
                        }
                        // Removing before adding leaves at most one subscription from this
                        // instance, because the two delegates compare equal by target and method.
                        galleryControl.VM.AddImageContentEvent -= new EventHandler<EventArgs>(VM_AddImageContentEvent);
                        galleryControl.VM.AddImageContentEvent += new EventHandler<EventArgs>(VM_AddImageContentEvent);
                    }

                    #region 属性
                    // The font tab is rebuilt only when none of the four text boxes has keyboard
                    // focus; otherwise the single-box editor set by GotFocusCommandExecute stays.
                    if (!galleryControl.TemplateDescriptionTextBox.IsKeyboardFocused &&
                        !galleryControl.SelectedTitleTextBox.IsKeyboardFocused &&
                        !galleryControl.SelectedContentTextBox.IsKeyboardFocused &&
                        !galleryControl.SelectedDescriptionTextBox.IsKeyboardFocused)
                    {
                        // The swap happens only when the tab holds a TextFontControl, the kind
                        // GotFocusCommandExecute installs. The old view model's text box and font
                        // model are set to null before the tab is replaced.
                        if (((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
                        {
                            TextFontControl tempControl = ((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl;

                            (tempControl.DataContext as TextFontViewModel).richTextBox = null;
                            (tempControl.DataContext as TextFontViewModel).FontModelValueModel = null;
                            // The multi-box editor gets one font entry per text box. The template
                            // description is always included; the selected image's title, content
                            // and description are added only when an image is selected, so the
                            // list holds one entry with no selection and four with one.
                            TeachingTemplateTextFontControl txtCtrl = new TeachingTemplateTextFontControl();

                            List<TeachingTemplateFontViewModel> fontVmList = txtCtrl.VM.FontVmList;
                            fontVmList.Add(new TeachingTemplateFontViewModel { designerItem = designerItem, IsAutoCalInfo = false, richTextBox = galleryControl.TemplateDescriptionTextBox, FontModelValueModel = _galleryFactoryVm.TemplateDesVm.TextStyle.TextFontModel });
                            if (_galleryFactoryVm.SelectedImgContent != null)
                            {
                                fontVmList.Add(new TeachingTemplateFontViewModel { designerItem = designerItem, IsAutoCalInfo = false, richTextBox = galleryControl.SelectedTitleTextBox, FontModelValueModel = _galleryFactoryVm.SelectedImgContent.TitleTextStyle.TextFontModel });
                                fontVmList.Add(new TeachingTemplateFontViewModel { designerItem = designerItem, IsAutoCalInfo = false, richTextBox = galleryControl.SelectedContentTextBox, FontModelValueModel = _galleryFactoryVm.SelectedImgContent.ContentTextStyle.TextFontModel });
                                fontVmList.Add(new TeachingTemplateFontViewModel { designerItem = designerItem, IsAutoCalInfo = false, richTextBox = galleryControl.SelectedDescriptionTextBox, FontModelValueModel = _galleryFactoryVm.SelectedImgContent.DescriptionTextStyle.TextFontModel });
                            }
                            ((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content = txtCtrl;
                        }
                    } 
                    #endregion
                }

                #region 排版

                // Tab 2 keeps a single ArrangementViewModel across selections: it is created only
                // the first time, then pointed at this item's arrangement model.
                ArrangementControl _gfArrangePropertyControl = ((tabcontrol.Items[2] as TabItem).Content as ScrollViewer).Content as ArrangementControl;

                if (_gfArrangePropertyControl.DataContext as ArrangementViewModel == null)
                {
                    _gfArrangePropertyControl.DataContext = new ArrangementViewModel(Course);
                }
                ArrangementViewModel _viewModel = _gfArrangePropertyControl.DataContext as ArrangementViewModel;
                _viewModel.ArrangementModel = designerItem.ItemArrangementModel;
                // Both minimum sizes are written as 20 on the item's own arrangement model on
                // every selection, overwriting any earlier values.
                _viewModel.ArrangementModel.ItemMinWidth = _viewModel.ArrangementModel.ItemMinHeight = 20d;
                #endregion
                #region 动画
                // Tab 3 holds the animation control directly, not inside a ScrollViewer as tabs 1
                // and 2 do.
                NewAnimationControl _gfAnimationPropertyControl = (tabcontrol.Items[3] as TabItem).Content as NewAnimationControl;
                _gfAnimationPropertyControl.VM.InitAnimationTemplate(Course);
                _gfAnimationPropertyControl.VM.UpdateProperty(); 
                #endregion
            }
            return tempCtrl;
        }

        /// <summary>
        /// Builds a fresh panel for the courseware and puts the gallery style template into tab 0,
        /// which InitProperty later binds to the gallery view model.
        /// </summary>
        public override System.Windows.Controls.UserControl InitPropertyCache(PageManager.Courseware Course)
        {
            TeachingTemplatePropertyControl tempCtrl = new TeachingTemplatePropertyControl(Course);
            TabControl tabcontrol = tempCtrl.Content as TabControl;

            (tabcontrol.Items[0] as TabItem).Content = new GalleryStyleTemplateControl();
            return tempCtrl;
        }
        /// <summary>
        /// Every selected item is deselected first, and the new gallery then becomes the selection;
        /// para is not read.
        /// </summary>
        public override void InitControl(PageManager.Courseware Course, object para=null)
        {
            DesignerCanvas designerCanvas = Course.CurrentPage.DesingerCanvas;
            designerCanvas.SelectionService.CurrentSelection.ForEach(s =>
            {
                s.IsSelected = false;
            });

            GalleryControl ctrl = new GalleryControl(Course);

            // Wiring the command here means InitProperty's null check skips this gallery later.
            ctrl.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
            ctrl.VM.TemplateDesVm.UpdateBinding();

            foreach (ImageContentViewModel item in ctrl.VM.ImgContentList)
            {
                item.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                item.UpdateBinding();
            }
            ctrl.VM.AddImageContentEvent -= new EventHandler<EventArgs>(VM_AddImageContentEvent);
            ctrl.VM.AddImageContentEvent += new EventHandler<EventArgs>(VM_AddImageContentEvent);

            ctrl.Width = 984;
            ctrl.Height = 728;
            // The canvas type field is set before CreateDesignerItem runs, so it holds Gallery
            // while the item is created.
            designerCanvas.designerItemType = CoursewareEditor.Core.Model.DesignerItemType.Gallery;
            DesignerItem galleryItem = designerCanvas.CreateDesignerItem(ctrl);
            designerCanvas.SelectionService.CurrentSelection.Add(galleryItem);
        }

        /// <summary>
        /// The gallery view model raises this with the new ImageContentViewModel as sender. The
        /// entry gets the same focus command as existing ones, so its text boxes also drive the
        /// font tab.
        /// </summary>
        private void VM_AddImageContentEvent(object sender, EventArgs e)
        {
            ImageContentViewModel itemm = sender as ImageContentViewModel;

            itemm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

            itemm.UpdateBinding();
        }

        /// <summary>
        /// obj is the focused RichTextBox. Its DataContext must be the GalleryCtrlViewModel and its
        /// Tag the TextStyleModel of its text. Nothing happens unless the box actually holds
        /// keyboard focus.
        /// </summary>
        private void GotFocusCommandExecute(object obj)
        {
            RichTextBox richtbx = obj as RichTextBox;
            if (richtbx.IsKeyboardFocused)
            {
                GalleryCtrlViewModel _galleryFactoryVm = richtbx.DataContext as GalleryCtrlViewModel;
                TeachingTemplatePropertyControl tempCtrl = PropertyControlCache.GetInstance(_galleryFactoryVm.Course).GetControl(DesignerItemType.Gallery, _galleryFactoryVm.Course) as TeachingTemplatePropertyControl;
                TabControl tabcontrol = tempCtrl.Content as TabControl;
                if (_galleryFactoryVm != null)
                {
                    // The multi-box editor left by InitProperty is replaced by a single-box
                    // TextFontControl. Decoration, superscript, subscript, line height and
                    // paragraph height controls are hidden, and the right-corner decoration button
                    // and the alignment border are shown.
                    if (((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                    {
                        TextFontControl templateControl = new TextFontControl() { DataContext = new TeachingTemplateFontViewModel() };
                        ((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content = templateControl;
                        (templateControl.FindName("TextDecorationsTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                        (templateControl.FindName("TextDecorationsWithRightCornerTogBtn") as ToggleButton).Visibility = Visibility.Visible;
                        (templateControl.FindName("SuperscriptTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                        (templateControl.FindName("SubscriptTogBtn") as ToggleButton).Visibility = Visibility.Collapsed;
                        (templateControl.FindName("borderAlignment") as Border).Visibility = Visibility.Visible;

                        (templateControl.FindName("LineHeightGrid") as Grid).Visibility = Visibility.Collapsed;
                        (templateControl.FindName("ParagraphHeightGrid") as Grid).Visibility = Visibility.Collapsed;
                    }
                    
                    // If the single-box editor was already in place, its view model is reused, so
                    // focusing another box only repoints it.
                    TeachingTemplateFontViewModel vm = (((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl).DataContext as TeachingTemplateFontViewModel;
                    TextStyleModel txtsty = richtbx.Tag as TextStyleModel;
                    vm.designerItem = _galleryFactoryVm.CurDesItem;
                    vm.IsAutoCalInfo = false;
                    // AutoChangeFamily is switched off on the font model held before the swap. The
                    // text box is set next, and only then is the model from the box's Tag
                    // assigned.
                    vm.FontModelValueModel.AutoChangeFamily = false;
                    vm.richTextBox = richtbx;
                    vm.FontModelValueModel = txtsty.TextFontModel;

                }
            }
        }

        /// <summary>
        /// obj must be a GalleryControl. When tab 1 holds a TextFontControl, whose DataContext must
        /// be a TeachingTemplateFontViewModel, automatic font size changes are turned off on its
        /// current font model; otherwise nothing happens.
        /// </summary>
        private void GalleryControlGotFocusCommandExecute(object obj)
        {
            GalleryControl galleryControl = obj as GalleryControl;
            GalleryCtrlViewModel _galleryFactoryVm = galleryControl.VM;

            TeachingTemplatePropertyControl tempCtrl = PropertyControlCache.GetInstance(_galleryFactoryVm.Course).GetControl(DesignerItemType.Gallery, _galleryFactoryVm.Course) as TeachingTemplatePropertyControl;
            TabControl tabcontrol = tempCtrl.Content as TabControl;
            if (((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
            {
                TeachingTemplateFontViewModel vm = (TeachingTemplateFontViewModel)(((tabcontrol.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl).DataContext;
                vm.FontModelValueModel.AutoChangeFontSize = false;
            }
        }
    }
}
