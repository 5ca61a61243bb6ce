/*
 * Builds knowledge-tree elements on the design canvas and wires them to a shared, tabbed property
 * panel taken from PropertyControlCache. InitControl creates and places a new element,
 * InitPropertyCache builds the panel with the style-template view in its first tab, and
 * InitProperty binds that panel to the selected item each time it is shown. Focus commands and
 * view-model events then route back into the private handlers, which swap what the second (text
 * font) tab holds: a multi-box font editor, a single-box font editor or a leaf-node editor. The
 * handlers and InitProperty all share this one panel, so each checks the tab's current content
 * before replacing it.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    /// <summary>
    /// 添加知识解读工厂类
    /// </summary>
    public class KnowledgeTree : TeacherAssistant.CoursewareEditor.BasicElementsFactory.ElementBase
    {
        /// <summary>
        /// 初始化通用属性
        /// </summary>
        /// <param name="item"></param>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override System.Windows.Controls.UserControl InitProperty(object item, Courseware Course)
        {
            // The item is used without a null check, so the caller must pass a DesignerItem that
            // holds a KnowledgeTreeControl. Rotation and all resize handles are switched off
            // before anything else, so they stay off even when the view model turns out to be
            // null.
            var dist = item as DesignerItem;
            dist.AllowedRotate = false;
            dist.CanResizeHeight = false;
            dist.CanResizeWidth = false;
            dist.ShowCenterResizer = false;
            dist.ShowCornerResizer = false;
            // The panel comes from the per-course cache rather than being built here. The tab
            // indexes used below are 0 for style, 1 for text font, 2 for layout and 3 for
            // animation.
            var control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.KnowledgeTree, Course) as TeachingTemplatePropertyControl;
            TabControl mainTab = control.Content as TabControl;



            var vm = (dist.Content as KnowledgeTreeControl).VM;
            if (vm != null)
            {
                control.DataContext = vm;

                // Tab 0 holds the KnowledgeTreeStyleTemplateControl that InitPropertyCache placed
                // there. It gets the same view model as the whole panel.
                var basicTabItem = mainTab.Items[0] as TabItem;
                var basicContent = basicTabItem.Content as Control;
                basicContent.DataContext = vm;


                var ct = (dist.Content as KnowledgeTreeControl);
                // Course and CurDesItem are stored on the view model because the focus and
                // selection handlers read them back to find the panel and the item.
                vm.Course = Course;
                vm.CurDesItem = dist;
                if (ct != null)
                {
                    // The command is created only when it is missing, so selecting the same item
                    // again does not replace it. Elements made by InitControl reach this point
                    // without it, because InitControl only sets the description and image
                    // commands.
                    if (ct.VM.GotFocusCommand == null)
                    {
                        ct.VM.GotFocusCommand = new DelegateCommand<object>(KnowledgeTreeControlGotFocusCommandExecute);
                        ct.VM.UpdateBinding();
                    }

                    ct.Focus();

                    // This null check also guards the image commands and event wiring. For an item
                    // made by InitControl that work was already done, so the whole block is
                    // skipped. The -= before each += keeps a single subscription if the block ever
                    // runs twice for one view model.
                    if (ct.VM.TemplateDesVm.GotFocusCommand == null)
                    {
                        ct.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                        ct.VM.TemplateDesVm.UpdateBinding();

                        foreach (var imageContentViewModel in ct.VM.ImgContentList)
                        {
                            imageContentViewModel.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                            imageContentViewModel.UpdateBinding();
                        }

                        ct.VM.AddImageContentEvent -= VM_AddImageContentEvent;
                        ct.VM.AddImageContentEvent += VM_AddImageContentEvent;
                        ct.VM.SelectedContentChangedEvent -= VM_SelectedContentChangedEvent;
                        ct.VM.SelectedContentChangedEvent += VM_SelectedContentChangedEvent;
                    }


                    // This is reassigned on every call, so leaf-text focus always goes to
                    // OnTreeLeafTextFocus with the course passed by the control.
                    ct.TreeLeafTextFocus = OnTreeLeafTextFocus;

                    #region 节点字体
                    // The font tab is rebuilt only when none of the four text boxes has keyboard
                    // focus. Otherwise the single-box editor that GotFocusCommandExecute just
                    // installed for the focused box would be replaced straight away.
                    if (!ct.TemplateDescriptionTextBox.IsKeyboardFocused && !ct.SelectedTitleTextBox.IsKeyboardFocused && !ct.SelectedContentTextBox.IsKeyboardFocused && !ct.SelectedDescriptionTextBox.IsKeyboardFocused)
                    {
                        // A single-box editor left from an earlier focus is detached from its text
                        // box and font model, so it no longer edits that box once it leaves the
                        // tab.
                        if (((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
                        {
                            var textFont = ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                            (textFont.DataContext as TextFontViewModel).richTextBox = null;
                            (textFont.DataContext as TextFontViewModel).FontModelValueModel = null;

                        }

                        // An existing multi-box editor is kept as it is. A new one always targets
                        // the template description box, and it targets three more boxes (title,
                        // content and description of the selected content) when an image content
                        // is selected. Its list therefore holds one or four entries.
                        if (!(((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl))
                        {
                            var textContentFontControl = new TeachingTemplateTextFontControl();
                            textContentFontControl.VM.FontVmList.Add(new TeachingTemplateFontViewModel
                            {
                                designerItem = dist,
                                IsAutoCalInfo = false,
                                richTextBox = ct.TemplateDescriptionTextBox,
                                FontModelValueModel = vm.TemplateDesVm.TextStyle.TextFontModel
                            });


                            // The three extra entries read their font models from
                            // SelectedKnowledgeTreeContent. That object must exist whenever
                            // SelectedImgContent is non-null.
                            if (vm.SelectedImgContent != null)
                            {
                                textContentFontControl.VM.FontVmList.Add(new TeachingTemplateFontViewModel
                                {
                                    designerItem = dist,
                                    IsAutoCalInfo = false,
                                    richTextBox = ct.SelectedTitleTextBox,
                                    FontModelValueModel = vm.SelectedKnowledgeTreeContent.TitleTextStyle.TextFontModel
                                });
                                textContentFontControl.VM.FontVmList.Add(new TeachingTemplateFontViewModel
                                {
                                    designerItem = dist,
                                    IsAutoCalInfo = false,
                                    richTextBox = ct.SelectedContentTextBox,
                                    FontModelValueModel = vm.SelectedKnowledgeTreeContent.ContentTextStyle.TextFontModel
                                });


                                textContentFontControl.VM.FontVmList.Add(new TeachingTemplateFontViewModel
                                {
                                    designerItem = dist,
                                    IsAutoCalInfo = false,
                                    richTextBox = ct.SelectedDescriptionTextBox,
                                    FontModelValueModel = vm.SelectedKnowledgeTreeContent.DescriptionTextStyle.TextFontModel
                                });
                            }


                            ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content = textContentFontControl;
                        }
                    }

                    #endregion
                }

                //绑定图文布局
                var parrentContentControl = mainTab.Items[2] as TabItem;
                // Tab 2 wraps an ArrangementControl in a ScrollViewer. Its view model is created
                // only once per panel and then pointed at each newly selected item's arrangement
                // model.
                var arrangementControl = (parrentContentControl.Content as ScrollViewer).Content as ArrangementControl;
                if (!(arrangementControl.DataContext is ArrangementViewModel))
                {
                    arrangementControl.DataContext = new ArrangementViewModel(Course);
                }
                var arrangementViewModel = arrangementControl.DataContext as ArrangementViewModel;
                arrangementViewModel.ArrangementModel = dist.ItemArrangementModel;
                // Both minimum sizes are set to 20 on every call, which overrides whatever the
                // item's arrangement model held before.
                arrangementViewModel.ArrangementModel.ItemMinWidth = arrangementViewModel.ArrangementModel.ItemMinHeight = 20d;

                //绑定入场动画
                var parrentAnimationContentControl = mainTab.Items[3] as TabItem;
                // Unlike tabs 1 and 2, tab 3 holds the animation control directly, with no
                // ScrollViewer around it.
                var animationControl = parrentAnimationContentControl.Content as NewAnimationControl;
                animationControl.VM.InitAnimationTemplate(Course);
                animationControl.VM.UpdateProperty();
            }

            // The panel is returned even when the view model is null, in which case none of the
            // tabs has been rebound.
            return control;
        }

        /// <summary>
        /// 初始化属性缓存
        /// </summary>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override System.Windows.Controls.UserControl InitPropertyCache(Courseware Course)
        {
            // A fresh panel is built here on each call, and only tab 0's content is replaced.
            // InitProperty later casts that content to Control and sets its DataContext.
            var property = new TeachingTemplatePropertyControl(Course);
            var mainTabCache = (property.Content) as TabControl;
            (mainTabCache.Items[0]as TabItem).Content = new KnowledgeTreeStyleTemplateControl();
            return property;
        }


        /// <summary>
        /// 初始化自身控件
        /// </summary>
        public override void InitControl(Courseware Course, object para = null)
        {
            // Everything currently selected is deselected first, so that the new element ends up
            // as the only selection.
            var dc = Course.CurrentPage.DesingerCanvas;
            dc.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
            var knowledgeTreeControl = new KnowledgeTreeControl(Course);
            // Only the description box and the existing image boxes get focus commands here. The
            // control-level command is left for InitProperty, whose null checks depend on exactly
            // this split.
            knowledgeTreeControl.VM.TemplateDesVm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
            knowledgeTreeControl.VM.TemplateDesVm.UpdateBinding();

            foreach (var imageContentViewModel in knowledgeTreeControl.VM.ImgContentList)
            {
                imageContentViewModel.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
                imageContentViewModel.UpdateBinding();
            }

            knowledgeTreeControl.VM.AddImageContentEvent -= VM_AddImageContentEvent;
            knowledgeTreeControl.VM.AddImageContentEvent += VM_AddImageContentEvent;
            knowledgeTreeControl.VM.SelectedContentChangedEvent -= VM_SelectedContentChangedEvent;
            knowledgeTreeControl.VM.SelectedContentChangedEvent += VM_SelectedContentChangedEvent;


            // The new element always starts at 984 by 728, whatever the page size is.
            knowledgeTreeControl.Width = 984;
            knowledgeTreeControl.Height = 728;
            // The canvas item type is set before CreateDesignerItem so it is already in place when
            // the item is created.
            dc.designerItemType = DesignerItemType.KnowledgeTree;
            var item = dc.CreateDesignerItem(knowledgeTreeControl);
            dc.SelectionService.CurrentSelection.Add(item);
        }

        /// <summary>
        /// Raised by the view model when image content is added; the sender is the new
        /// ImageContentViewModel. It gets the same focus command as the existing ones, so its text
        /// boxes also drive the font tab. A sender of any other type would throw here.
        /// </summary>
        private void VM_AddImageContentEvent(object sender, EventArgs e)
        {
            var vm = sender as ImageContentViewModel;
            vm.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);
            vm.UpdateBinding();
        }
        /// <summary>
        /// 知识解读内容选中项目改变委托回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VM_SelectedContentChangedEvent(object sender, EventArgs e)
        {
            // The sender must be the tree's view model; any other sender is ignored.
            var vm = sender as KnowledgeTreeCtrlViewModel;
            if (vm != null)
            {
                var item = vm.CurDesItem;
                var knowledgeTreeControl = item.Content as KnowledgeTreeControl;
                //新建知识解读内容，或者切换知识解读内容，程序自动切换文本属性面板视图
                var control =
                    PropertyControlCache.GetInstance(vm.Course).GetControl(DesignerItemType.KnowledgeTree, vm.Course) as
                        TeachingTemplatePropertyControl;
                var mainTab = control.Content as TabControl;
                // This does something only while tab 1 holds the multi-box editor; a single-box or
                // leaf editor is left unchanged.
                if (((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                {
                    var textView = ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content as TeachingTemplateTextFontControl;
                    // The entry is matched by the name of its text box. When no entry's box is
                    // named NodeTextBox, nothing is retargeted.
                    var text = textView.VM.FontVmList.FirstOrDefault(t => t.richTextBox != null && t.richTextBox.Name == "NodeTextBox");

                    if (text != null && knowledgeTreeControl != null)
                    {
                        // The matched entry is pointed at the node text style of the newly
                        // selected content, so font edits follow the selection.
                        text.FontModelValueModel = vm.SelectedKnowledgeTreeContent.NodeTextStyle.TextFontModel;
                    }
                }
            }

        }

        /// <summary>
        /// 样式模板控件得到焦点处理
        /// </summary>
        /// <param name="obj"></param>
        private void GotFocusCommandExecute(object obj)
        {
            // The argument is the RichTextBox that raised the command. Nothing happens unless it
            // really holds keyboard focus, which filters out focus events that arrive after focus
            // has moved on.
            var rtb = obj as System.Windows.Controls.RichTextBox;

            if (rtb.IsKeyboardFocused)
            {
                Courseware course = null;
                DesignerItem item = null;
                // Course and item come from whichever of the two view model types the box is bound
                // to. With any other DataContext both stay null, and the cache is then asked for
                // the panel with a null course.
                if (rtb.DataContext is KnowledgeTreeCtrlViewModel)
                {
                    var vm = rtb.DataContext as KnowledgeTreeCtrlViewModel;
                    course = vm.Course;
                    item = vm.CurDesItem;
                }
                else if (rtb.DataContext is KnowledgeTreeContentViewModel)
                {
                    var vm = rtb.DataContext as KnowledgeTreeContentViewModel;
                    course = vm.Course;
                    item = vm.CurDesItem;
                }
                var control =
                    PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.KnowledgeTree, course) as
                        TeachingTemplatePropertyControl;
                var mainTab = control.Content as TabControl;

                // Taken together with the block below, this means that when the box has a
                // DataContext, tab 1 always ends up holding a new TextFontControl. A multi-box
                // editor already in the tab is replaced as well.
                if (!(((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl))
                {
                    ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content = new TeachingTemplateTextFontControl();
                }

                if (rtb.DataContext != null)
                {
                    //文本属性控件，去掉部分控件
                    if (((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl)
                    {
                        // Each focus creates a new single-box editor with a fresh view model. The
                        // visibility changes then hide decoration, superscript, subscript,
                        // line-height and paragraph-spacing controls, and show the right-corner
                        // decoration and alignment controls.
                        var tempTextFontControl = new TextFontControl()
                        {
                            DataContext = new TeachingTemplateFontViewModel()
                        };
                        ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content = tempTextFontControl;

                        (tempTextFontControl.FindName("TextDecorationsTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = System.Windows.Visibility.Collapsed;
                        (tempTextFontControl.FindName("TextDecorationsWithRightCornerTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = System.Windows.Visibility.Visible;
                        (tempTextFontControl.FindName("SuperscriptTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = System.Windows.Visibility.Collapsed;
                        (tempTextFontControl.FindName("SubscriptTogBtn") as System.Windows.Controls.Primitives.ToggleButton).Visibility = System.Windows.Visibility.Collapsed;

                        (tempTextFontControl.FindName("borderAlignment") as System.Windows.Controls.Border).Visibility = System.Windows.Visibility.Visible;

                        (tempTextFontControl.FindName("LineHeightGrid") as System.Windows.Controls.Grid).Visibility = System.Windows.Visibility.Collapsed;
                        (tempTextFontControl.FindName("ParagraphHeightGrid") as System.Windows.Controls.Grid).Visibility = System.Windows.Visibility.Collapsed;
                    }

                    // The cast gives null if the tab holds some other control, and in that case no
                    // binding is done.
                    var presonalModel =
                        ((mainTab.Items[1] as TabItem).Content as System.Windows.Controls.ScrollViewer).Content as TextFontControl;

                    if (presonalModel != null)
                    {
                        var temp = presonalModel.DataContext as TeachingTemplateFontViewModel;
                        var tag = (rtb.Tag as TextStyleModel);
                        temp.designerItem = item;
                        temp.IsAutoCalInfo = false;
                        // The font model already held by the view model has automatic family
                        // changes turned off before it is replaced by the model taken from the
                        // box's Tag.
                        temp.FontModelValueModel.AutoChangeFamily = false;
                        temp.richTextBox = rtb;
                        // The box's Tag must be a TextStyleModel. Its font model becomes the one
                        // the panel edits, so changes are written to that box's style.
                        temp.FontModelValueModel = tag.TextFontModel;
                    }
                }
            }
        }

        /// <summary>
        /// 节点文本字体设置
        /// </summary>
        /// <param name="course"></param>
        /// <param name="tb"></param>
        private void OnTreeLeafTextFocus(Courseware course, KnowledgeTreeLeafContentViewModel tb)
        {
            // Leaf nodes use their own editor type. It is installed in tab 1 only when a different
            // editor is there, and an existing one is kept and simply retargeted.
            var control =
                PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.KnowledgeTree, course) as
                    TeachingTemplatePropertyControl;
            var mainTab = control.Content as TabControl;

            if (!(((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TeachingTemplateTextFontControl2))
            {
                ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content = new TeachingTemplateTextFontControl2();
            }

            (((mainTab.Items[1] as TabItem).Content as System.Windows.Controls.ScrollViewer).Content as TeachingTemplateTextFontControl2)
                .TxtBox = tb;
        }

        /// <summary>
        /// Runs when the whole tree control gets focus, with the control passed as the argument. It
        /// changes something only while tab 1 holds a single-box TextFontControl, and it turns off
        /// automatic font-size changes on that editor's current font model.
        /// </summary>
        private void KnowledgeTreeControlGotFocusCommandExecute(object obj)
        {
            var knowledgeTreeControl = obj as KnowledgeTreeControl;
            var vm = knowledgeTreeControl.VM;

            var control =
                PropertyControlCache.GetInstance(vm.Course).GetControl(DesignerItemType.KnowledgeTree, vm.Course) as
                    TeachingTemplatePropertyControl;
            var mainTab = control.Content as TabControl;
            if (((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content is TextFontControl)
            {
                var textView = ((mainTab.Items[1] as TabItem).Content as ScrollViewer).Content as TextFontControl;
                var text = textView.DataContext as
                    TeachingTemplateFontViewModel;
                text.FontModelValueModel.AutoChangeFontSize = false;
            }
        }
    }
}
