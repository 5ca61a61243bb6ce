/*
 * Adds a dial element to a courseware page and connects it to the shared property panel.
 * InitControl builds a DialContentViewModel and a fixed-size DialControl, wraps the control in a
 * DesignerItem on the current page's canvas, and selects it. When a dial item is selected,
 * InitProperty locks its size and rotation and fills the cached Radial property control's tabs by
 * position: style, font, arrangement, animation. Each time a rich text box inside the dial gains
 * keyboard focus, the focus command rebuilds the font tab so it edits that box. With no designer
 * item, InitPropertyCache builds a fresh panel whose style tab shows the dial style template.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Interface;
using System.Windows;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    public class Dial
        : ElementBase
    {
        #region [根据不同元素进行相应属性设置]

        /// <summary>
        /// Only a DesignerItem gets the populated cached panel. Null or any other object falls
        /// through to InitPropertyCache, which builds a new, unbound panel.
        /// </summary>
        public override UserControl InitProperty(object designerItem, Courseware course)
        {
            if (designerItem is DesignerItem)
            {
                var item = designerItem as DesignerItem;
                // Configures the item and links the view model back to it before the panel is
                // filled. The focus path later reads vm.DesignerItem to bind the font tab to this
                // item.
                this.InitDesigner(item);
                //缓存获取
                return GetPropertyControl(item, course);
            }
            return this.InitPropertyCache(course);
        }

        /// <summary>
        /// Turns off rotation and every resize handle, so a dial keeps the size it was created
        /// with. The view model link is set only when the content is a DialControl whose
        /// DataContext is a DialContentViewModel.
        /// </summary>
        private void InitDesigner(DesignerItem item)
        {
            item.AllowedRotate = false;
            item.CanResizeHeight = false;
            item.CanResizeWidth = false;
            item.ShowCenterResizer = false;
            item.ShowCornerResizer = false;

            var control = (item.Content as DialControl);
            if (control != null)
            {
                var dial = control.DataContext as DialContentViewModel;
                if (dial != null)
                {
                    dial.DesignerItem = item;
                }
            }
        }

        /// <summary>
        /// The control comes from the per-course cache under DesignerItemType.Radial, so one
        /// instance is shared by all dials. Its DataContext and tab contents are overwritten on
        /// each selection. It returns null when the cache yields anything other than a
        /// TeachingTemplatePropertyControl.
        /// </summary>
        private TeachingTemplatePropertyControl GetPropertyControl(DesignerItem item,Courseware course)
        {
            var control = PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.Radial, course) as TeachingTemplatePropertyControl;
            if (control != null)
            {
                var dial = (item.Content as DialControl);
                if (dial != null)
                {
                    if (dial.VM != null)
                    {
                        // Reattaches this element's focus handler to the dial's view model, so
                        // focusing one of its text boxes retargets the shared font tab.
                        dial.VM.SetFocusCmd(new DelegateCommand<object>(this.GotFocusCommandExecute));
                    }

                    control.DataContext = dial.VM;
                }

                InitTabControl(control.Content as TabControl, item, course);
            }
            return control;
        }
        /// <summary>
        /// The style and font tabs need the DialControl and its view model, so they are skipped
        /// when the content is something else. The arrangement and animation tabs are filled either
        /// way.
        /// </summary>
        private void InitTabControl(TabControl tab,DesignerItem item, Courseware course)
        {
            if (tab != null)
            {
                var dialControl = item.Content as DialControl;
                if (dialControl != null)
                {
                    InitStyleTab(tab, dialControl.VM);
                    InitFontTab(tab, item, dialControl);
                }
                InitArrangementTab(tab, item, course);
                InitAnimationTab(tab, course);
            }
        }
        /// <summary>
        /// The first tab is the style tab; its content control takes the dial view model as
        /// DataContext. An empty tab list or non-Control content leaves it untouched.
        /// </summary>
        private void InitStyleTab(TabControl tab, Object context)
        {
            if (tab != null && tab.Items.Count > 0)
            {
                var item = tab.Items[0] as TabItem;
                if (item != null)
                {
                    var bs = item.Content as Control; 
                    if (bs != null)
                    {
                        bs.DataContext = context;
                    }
                }
            }
        }
        /// <summary>
        /// The dial is focused first, then the second tab's ScrollViewer is given a new font
        /// control for the dial title. The tab is left alone unless it has at least two items and
        /// its content is a ScrollViewer.
        /// </summary>
        private void InitFontTab(TabControl tab,DesignerItem item, DialControl dialControl)
        {
            dialControl.Focus();
            if (tab != null && tab.Items.Count > 1)
            {
                var tabItem = tab.Items[1] as TabItem;
                if (tabItem != null)
                {
                    var viewer = tabItem.Content as ScrollViewer;
                    if (viewer != null)
                    {
                        var textFontControl = viewer.Content as TextFontControl;
                        if (textFontControl != null)
                        {
                            var vm = textFontControl.DataContext as TextFontViewModel;
                            if (vm != null)
                            {
                                // Clears the old font view model's text box and font model before
                                // its control is replaced, so it stops pointing at the previously
                                // selected item.
                                vm.richTextBox = null;
                                vm.FontModelValueModel = null;
                            }
                        }
                       
                        viewer.Content = TextFontControl(item, dialControl);
                    }
                }
            }
        }
        /// <summary>
        /// The third tab holds the arrangement control. Its view model is created only once per
        /// cached control, when none is set; later selections reuse it and only swap in the
        /// selected item's arrangement model.
        /// </summary>
        private void InitArrangementTab(TabControl tab, DesignerItem item, Courseware course)
        {
            if (tab != null && tab.Items.Count > 2)
            {
                var tabItem = tab.Items[2] as TabItem;
                if (tabItem != null)
                {
                    var viewer = tabItem.Content as ScrollViewer;
                    if (viewer != null)
                    {
                        var content = viewer.Content as ArrangementControl;
                        if (content != null)
                        {
                            var arrangementViewModel = content.DataContext as ArrangementViewModel;
                            if (arrangementViewModel == null)
                            {
                                arrangementViewModel = new ArrangementViewModel(course);

                                content.DataContext = arrangementViewModel;
                            }

                            arrangementViewModel.ArrangementModel = item.ItemArrangementModel;
                            // The chained assignment sets both minimum width and minimum height to
                            // 20.
                            arrangementViewModel.ArrangementModel.ItemMinWidth = arrangementViewModel.ArrangementModel.ItemMinHeight = 20;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The fourth tab is animation. Its view model reloads the course's animation templates and
        /// then refreshes its displayed properties for the current selection.
        /// </summary>
        private void InitAnimationTab(TabControl tab, Courseware course)
        {
            if (tab != null && tab.Items.Count > 3)
            {
                var tabItem = tab.Items[3] as TabItem;
                if (tabItem != null)
                {
                    var control = tabItem.Content as NewAnimationControl;
                    if (control != null)
                    {
                        control.VM.InitAnimationTemplate(course);
                        control.VM.UpdateProperty();
                    }
                }
            }
        }
        /// <summary>
        /// Builds the title's font editor: one TeachingTemplateFontViewModel is added to the
        /// control's FontVmList. It targets the dial's TitleBox and the title's TextFontModel, with
        /// IsAutoCalInfo off.
        /// </summary>
        private TeachingTemplateTextFontControl TextFontControl(DesignerItem item, DialControl control)
        {
            var textFontControl = new TeachingTemplateTextFontControl();
            var fontList = textFontControl.VM.FontVmList;
            var vm = new TeachingTemplateFontViewModel
                        {
                            designerItem = item,
                            IsAutoCalInfo = false,
                            richTextBox = control.TitleBox,
                            FontModelValueModel = control.VM.Title.TextStyle.TextFontModel
                        };
            fontList.Add(vm);
            return textFontControl;
        }
        #endregion

        #region[所属类型元素属性设置]
        /// <summary>
        /// 初始化缓存中的元素属性。
        /// </summary>
        /// <param name="course">Cousreware。</param>
        /// <returns>元素属性内容。</returns>
        public override UserControl InitPropertyCache(Courseware course)
        {
            // A new panel is built on every call, not taken from the cache. Only the first tab's
            // content is replaced, with a DialStyleTemplateControl.
            var cache = new TeachingTemplatePropertyControl(course);
            var tab = cache.Content as TabControl;
            if (tab != null)
            {
                var styleTab = tab.Items[0] as TabItem;
                if (styleTab != null)
                {
                    styleTab.Content = new DialStyleTemplateControl();
                }
            }
            return cache;
        }
        #endregion

        #region[根据不同的元素生成相应的属性模板]
        /// <summary>
        /// 系统定义进行初始化页面控件的处理。
        /// </summary>
        /// <param name="course">Courseware。</param>
        /// <param name="para">初始化所需要的参数。</param>
        public override void InitControl(Courseware course, object para = null)
        {
            // All currently selected elements have IsSelected cleared before the new dial is
            // created.
            DesignerCanvas designerCanvas = course.CurrentPage.DesingerCanvas;

            // 进入页面时置全元素为未选中状态
            designerCanvas.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
            //初始化一个DialControl
            var dial = new DialContentViewModel {Course = course};
            // The view model gets its course before InitItems runs, then is passed to the control
            // both as constructor argument and as DataContext.
            dial.InitItems();
            var dialControl = new DialControl(dial)
                                  {
                                      Width = 984,
                                      Height = 728,
                                      DataContext = dial
                                  };

            // The canvas item type is set to Radial before the designer item is created. This is
            // the same type used to look up the shared property control.
            designerCanvas.designerItemType = DesignerItemType.Radial;
            dialControl.VM.SetFocusCmd(new DelegateCommand<object>(this.GotFocusCommandExecute));
            DesignerItem designerItem = designerCanvas.CreateDesignerItem(dialControl);
            // Links the view model to its new designer item, which the focus path needs, then adds
            // the item to the canvas selection.
            dialControl.VM.DesignerItem = designerItem;
            designerCanvas.SelectionService.CurrentSelection.Add(designerItem);
        }

        /// <summary>
        /// Acts only when the sender is a RichTextBox that has keyboard focus. Its DataContext is
        /// either the dial view model itself or a DialItem, whose DialContent supplies the view
        /// model. Any other DataContext is ignored.
        /// </summary>
        private void GotFocusCommandExecute(object obj)
        {
            var rtb = obj as RichTextBox;
            if (rtb!=null&&rtb.IsKeyboardFocused)
            {
                var context = rtb.DataContext as DialContentViewModel;
                if (context != null)
                {
                    InitTextProprtty(rtb, context);
                }
                else
                {
                    var item = rtb.DataContext as DialItem;
                    if (item != null)
                    {
                        InitTextProprtty(rtb, item.DialContent);
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the same cached Radial panel that GetPropertyControl filled, so the font tab
        /// being rebuilt is the one on screen. Nothing happens for a null view model or a
        /// non-matching cache entry.
        /// </summary>
        private void InitTextProprtty(RichTextBox rtb ,DialContentViewModel vm)
        {
            if (vm != null)
            {
                var cache = 
                    PropertyControlCache.GetInstance(vm.Course).GetControl(DesignerItemType.Radial,
                                                                           vm.Course) as
                    TeachingTemplatePropertyControl;
                if (cache != null)
                {
                    InitTextProprtty(cache.Content as TabControl, rtb, vm.DesignerItem);
                }
            }
        }
        /// <summary>
        /// The second tab's ScrollViewer receives a new TextFontControl on every focus, so settings
        /// bound to the previously focused box are not carried over.
        /// </summary>
        private void InitTextProprtty(TabControl tab, System.Windows.Controls.RichTextBox box,DesignerItem designer)
        {
            if (tab != null && tab.Items.Count > 1)
            {
                var item = tab.Items[1] as TabItem;
                if (item != null)
                {
                    var viewer = item.Content as ScrollViewer;
                    if (viewer != null)
                    {
                        viewer.Content = GetTextFontControl();
                        var content = viewer.Content as TextFontControl;
                        if (content != null)
                        {
                            InitTextFontControl(content, box, designer);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each call creates a new TextFontControl with its own TeachingTemplateFontViewModel, then
        /// shows or hides named parts of its template.
        /// </summary>
        private TextFontControl GetTextFontControl()
        {
            var capture = new TextFontControl
            {
                DataContext = new TeachingTemplateFontViewModel()
            };
            SetToggleButtonVis(capture, "TextDecorationsTogBtn", Visibility.Collapsed);
            SetToggleButtonVis(capture, "TextDecorationsWithRightCornerTogBtn", Visibility.Visible);
            SetToggleButtonVis(capture, "SuperscriptTogBtn", Visibility.Collapsed);
            SetToggleButtonVis(capture, "SubscriptTogBtn", Visibility.Collapsed);
            SetToggleButtonVis(capture, "borderAlignment", Visibility.Visible);
            SetToggleButtonVis(capture, "LineHeightGrid", Visibility.Visible);
            SetToggleButtonVis(capture, "ParagraphHeightGrid", Visibility.Visible);

            return capture;
        }
        /// <summary>
        /// FindName's result is cast to ToggleButton, so a name that is missing or names an element
        /// of another type is skipped without effect.
        /// </summary>
        private void SetToggleButtonVis(TextFontControl obj, string name, Visibility vis)
        {
            var stbType = obj.FindName(name) as ToggleButton;
            if (stbType != null)
            {
                stbType.Visibility = vis;
            }
        }
        /// <summary>
        /// Binds the font view model to the focused box and the dial's designer item, with
        /// IsAutoCalInfo off. The font model is taken from the box's Tag only when that Tag is a
        /// TextStyleModel; otherwise the view model keeps whatever font model it already had.
        /// </summary>
        private void InitTextFontControl(TextFontControl tfc, System.Windows.Controls.RichTextBox box, DesignerItem designer)
        {
            TeachingTemplateFontViewModel vm = tfc.DataContext as TeachingTemplateFontViewModel;
            if (vm != null)
            {
                vm.designerItem = designer;
                vm.IsAutoCalInfo = false;
                vm.richTextBox = box;
                vm.designerItem = designer;
                var obj = box.Tag as TextStyleModel;
                if (obj != null)
                {
                    vm.FontModelValueModel = obj.TextFontModel;
                }
                //改变判断字体类型，默认为从程序内加载。避免安装别的系统上无法加载原字体
                if (vm.FontModelValueModel != null)
                {
                    vm.FontModelValueModel.AutoChangeFamily = false;
                }
            }
        }
        #endregion
    }
}
