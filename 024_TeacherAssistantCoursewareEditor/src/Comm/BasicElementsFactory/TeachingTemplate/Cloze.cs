/*
 * Creates cloze-test elements on a courseware page and wires their property panel.
 * InitPropertyCache builds the tabbed panel that PropertyControlCache hands out: the first tab
 * gets a template control and the second tab's ScrollViewer gets a font control. InitProperty
 * takes that cached panel, locks the designer item against rotation and resizing, and binds the
 * ClozeTest's view model, arrangement and animation tabs. InitControl clears the page selection
 * and adds a new selected ClozeTest item. Focus events arrive through GotFocusCommandExecute. Two
 * instance flags shared between its calls decide whether the second tab shows a font panel for the
 * whole test or for one focused rich text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View;
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Interface;

namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory.TeachingTemplate
{
    public class Cloze : TeacherAssistant.CoursewareEditor.BasicElementsFactory.ElementBase
    {
        /// <summary>
        /// 初始化课件属性
        /// </summary>
        public override UserControl InitProperty(object item, Courseware course)
        {
            // The item is cast with as and used without a null check, so the caller must pass a
            // DesignerItem. Turning off rotation and every resizer leaves the cloze test only
            // movable on the canvas.
            DesignerItem designerItem = item as DesignerItem;
            designerItem.AllowedRotate = false;
            designerItem.CanResizeHeight = false;
            designerItem.CanResizeWidth = false;
            designerItem.ShowCenterResizer = false;
            designerItem.ShowCornerResizer = false;
            // The panel comes from the per-course cache rather than being built here. Its contents
            // can therefore still hold state from an earlier cloze test until they are rebound
            // below.
            TeachingTemplatePropertyControl propertyControl = PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.ClozeTest, course, null) as TeachingTemplatePropertyControl;
            TabControl tabControl = propertyControl.Content as TabControl;
            ClozeTest clozeTest = designerItem.Content as ClozeTest;
            #region TabPage-bindingProperty
            if (clozeTest != null)
            {
                ClozeTestViewModel clozeModel = clozeTest.DataContext as ClozeTestViewModel;
                propertyControl.DataContext = clozeModel;
                if (clozeModel != null)
                {
                    clozeModel.CurDesItem = designerItem;
                    // Blanks that already have a CurDesItem keep it; only blanks with none are
                    // pointed at this item.
                    foreach (var child in clozeModel.ClozeTestResource)
                    {
                        foreach (var child2 in child.ClozeControlResource)
                        {
                            if (child2.CurDesItem==null)
                            {
                                child2.CurDesItem = designerItem;
                            }
                        }
                    }

                    clozeModel.Course = course;

                    // The command is replaced on every call. Each call points it at this factory's
                    // GotFocusCommandExecute, which shares the two focus flags.
                    clozeModel.GotFocusCommand = new DelegateCommand<object>(GotFocusCommandExecute);

                    clozeModel.UpdateBinding();

                    // Tabs are found by position: 0 is content, 1 is analysis, 2 is arrangement
                    // and 3 is animation. Reordering the tabs in TeachingTemplatePropertyControl
                    // would break these casts.
                    TabItem arrangeTabItem = tabControl.Items[2] as TabItem;//排列
                    ScrollViewer arrangementscroll = arrangeTabItem.Content as ScrollViewer;
                    ArrangementControl arrangementControl = arrangementscroll.Content as ArrangementControl;
                    // The arrangement view model is created only once per cached panel. Later
                    // items reuse it, and the next lines swap in the current item's own
                    // arrangement model.
                    if (!(arrangementControl.DataContext is ArrangementViewModel))
                    {
                        arrangementControl.DataContext = new ArrangementViewModel(course);
                    }
                    var arrangementModel = arrangementControl.DataContext as ArrangementViewModel;
                    arrangementModel.ArrangementModel = designerItem.ItemArrangementModel;
                    // Both minimum sizes are written onto the item's own arrangement model, not
                    // onto the shared view model.
                    arrangementModel.ArrangementModel.ItemMinWidth = arrangementModel.ArrangementModel.ItemMinHeight = 20;

                    //动画
                    TabItem aniTabItem = tabControl.Items[3] as TabItem;
                    NewAnimationControl animationCtrl = aniTabItem.Content as NewAnimationControl;
                    animationCtrl.VM.InitAnimationTemplate(course);
                    animationCtrl.VM.UpdateProperty();
                }
            }
            #endregion
            return propertyControl;
        }


        /// <summary>
        /// 初始化课件属性
        /// </summary>
        public override UserControl InitPropertyCache(Courseware course)
        {
            // Runs once per course cache entry. The panels placed here are the starting content
            // that RefreashClozeProperty and RefreashClozeControlProperty later replace in the
            // analysis tab.
            TeachingTemplatePropertyControl propertyControl = new TeachingTemplatePropertyControl(course);
            TabControl tabControl = propertyControl.Content as TabControl;

            #region 设置属性面板
            TabItem ContentElement = tabControl.Items[0] as TabItem;//内容
            TabItem AnalyseElement = tabControl.Items[1] as TabItem;//解析

            ClozeTestTemplateControl TemplateControl = new ClozeTestTemplateControl();
            ContentElement.Content = TemplateControl;
            // This first font control has no Tag, so the first focus on any cloze test fails the
            // Tag match in RefreashClozeProperty and rebuilds the panel.
            ClozeTextFontControl Cloze = new ClozeTextFontControl();
            ScrollViewer _ContentScrollViewer = AnalyseElement.Content as ScrollViewer;
            _ContentScrollViewer.Content = Cloze;
            
            #endregion

            return propertyControl;
        }


        /// <summary>
        /// 添加课件
        /// </summary>
        public override void InitControl(Courseware course, object para = null)
        {
            // Every item in the current selection is deselected before the new item is added, so
            // the cloze test ends up as the only selected element.
            DesignerCanvas designer = course.CurrentPage.DesingerCanvas;
            designer.SelectionService.CurrentSelection.ForEach((s) =>
            {
                s.IsSelected = false;
            });

            ClozeTest clozeTest = new ClozeTest();

            // The canvas type field is set before CreateDesignerItem is called with the new
            // ClozeTest.
            designer.designerItemType = DesignerItemType.ClozeTest;
            DesignerItem item = designer.CreateDesignerItem(clozeTest);
            designer.SelectionService.CurrentSelection.Add(item);
            ClozeTestViewModel viewModel = clozeTest.DataContext as ClozeTestViewModel;
            // ParentItem is what RefreashClozeProperty later passes as designerItem to each font
            // entry.
            viewModel.ParentItem = item;
        }

        /// <summary>
        /// Set after any non-test focus event and cleared by the next ClozeTest focus. While it is
        /// true, that next test focus does not rebuild the whole-test panel, so a focused blank's
        /// panel stays in the analysis tab.
        /// </summary>
        bool haveFoucesCmmand=false;
        /// <summary>
        /// True for about 100 ms after a ClozeTest focus event. During that window rich text box
        /// focus events are dropped, so the test-wide panel is not replaced at once.
        /// </summary>
        bool ignoreBlankFocus=false;

        /// <summary>
        /// Example: a blank gets focus, so its single font panel is shown and haveFoucesCmmand
        /// becomes true. The test then gets focus, which skips the rebuild and only clears the
        /// flag. A later test focus rebuilds the whole-test panel.
        /// </summary>
        private void GotFocusCommandExecute(Object obj)
        {
            if (obj is ClozeTest)
            {
                if (!haveFoucesCmmand)
                {
                    RefreashClozeProperty(obj);
                }
                haveFoucesCmmand = false;

                // The delegate runs through BeginInvoke on a separate thread. The 100 ms sleep
                // therefore times the ignore window without blocking the UI thread.
                Action resetFocusFlag = () =>
                    {
                        ignoreBlankFocus = true;
                        System.Threading.Thread.Sleep(100);
                        ignoreBlankFocus = false;
                    };

                resetFocusFlag.BeginInvoke(null, null);

                return;
            }

            if (ignoreBlankFocus)
            {
                return;
            }
            RichTextBox richTextBox = obj as RichTextBox;
            if (richTextBox != null)
            {
                RefreashClozeControlProperty(richTextBox);
            }
            // This is reached for any non-test argument, including one that is not a RichTextBox,
            // and it still suppresses the next test-level rebuild.
            haveFoucesCmmand = true;
        }


        private void RefreashClozeProperty(Object obj)
        {
            ClozeTest clozeTestCtrl = obj as ClozeTest;
            // A GUID string gives each test a stable identity. The identity is created on first
            // focus and stored in Tag for the comparison below.
            if (clozeTestCtrl.Tag == null)
            {
                clozeTestCtrl.Tag = Guid.NewGuid().ToString();
            }

            ClozeTestViewModel viewModel = clozeTestCtrl.DataContext as ClozeTestViewModel;
            TeachingTemplatePropertyControl propertyControl = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.ClozeTest, viewModel.Course, null) as TeachingTemplatePropertyControl;
            if (propertyControl == null)
            {
                return;
            }

            TabControl tabControl = propertyControl.Content as TabControl;
            TabItem AnalyseElement = tabControl.Items[1] as TabItem;//解析
            ScrollViewer _ContentScrollViewer = AnalyseElement.Content as ScrollViewer;
            ClozeTextFontControl _ClozeTextFontControl = _ContentScrollViewer.Content as ClozeTextFontControl;

            // Tag is typed object, so == compares references. It matches only when the panel holds
            // the same string instance assigned from this test's Tag. In that case the panel is
            // kept, and the method returns before the Focus call at the end.
            if (_ClozeTextFontControl != null && _ClozeTextFontControl.Tag == clozeTestCtrl.Tag)
            {
                return;
            }

            // A new ClozeTextFontControl replaces whatever the analysis tab held, including a
            // single-box panel left by RefreashClozeControlProperty.
            ClozeTextFontControl ClozeTextFontControl = new ClozeTextFontControl();
            ClozeTextFontControl.Tag = clozeTestCtrl.Tag;
            _ContentScrollViewer.Content = ClozeTextFontControl;
            TeachingTemplateMultipleFontViewModel contentModel = ClozeTextFontControl.TextFontControl1.DataContext as TeachingTemplateMultipleFontViewModel;
            // Each of the three font lists is cleared before it is filled, so entries from the
            // previous test do not remain.
            contentModel.FontVmList.Clear();
            #region 题干
            contentModel.FontVmList.Add(new TeachingTemplateFontViewModel
            {
                designerItem = viewModel.ParentItem,
                IsAutoCalInfo = false,
                richTextBox = viewModel.FillTestBox,
                FontModelValueModel = viewModel.ClozeTopicModel
            });
            #endregion

            #region 解析
            TeachingTemplateMultipleFontViewModel analyseModel = ClozeTextFontControl.TextFontControl3.DataContext as TeachingTemplateMultipleFontViewModel;
            analyseModel.FontVmList.Clear();
            analyseModel.FontVmList.Add(new TeachingTemplateFontViewModel
            {
                designerItem = viewModel.ParentItem,
                IsAutoCalInfo = false,
                richTextBox = viewModel.AnalyseBox,
                FontModelValueModel = viewModel.AnalyseModel
            });
            #endregion

            #region 填空组件
            // One entry is added per blank across all resource groups. Two groups holding 3 and 2
            // blanks give 5 entries. These entries have no rich text box and supply the blank's
            // ChoiceDocument instead.
            TeachingTemplateMultipleFontViewModel choiceModel = ClozeTextFontControl.TextFontControl2.DataContext as TeachingTemplateMultipleFontViewModel;
            choiceModel.FontVmList.Clear();
            foreach (var item in viewModel.ClozeTestResource)
            {
                foreach (var itemChild in item.ClozeControlResource)
                {
                    choiceModel.FontVmList.Add(new TeachingTemplateFontViewModel
                        {
                            designerItem = viewModel.ParentItem,
                            IsAutoCalInfo = false,
                            richTextBox = null,
                            FontModelValueModel = itemChild.ChoiceModel,
                            Document = itemChild.ChoiceDocument
                        });
                } 
            }
            #endregion
            
            clozeTestCtrl.Focus();
        }
        /// <summary>
        /// Only a box whose DataContext is a ClozeTestViewModel or a ClozeTestControlModel gets a
        /// panel. For any other box propertyControl stays null and nothing changes.
        /// </summary>
        private void RefreashClozeControlProperty(RichTextBox richTextBox)
        {
            DesignerItem designerItem=null;
            TeachingTemplatePropertyControl propertyControl=null;
            if (richTextBox.DataContext is ClozeTestViewModel)
            {
                ClozeTestViewModel viewModel = richTextBox.DataContext as ClozeTestViewModel;
                propertyControl = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.ClozeTest, viewModel.Course, null) as TeachingTemplatePropertyControl;
                designerItem = viewModel.CurDesItem;
            }
            if (richTextBox.DataContext is ClozeTestControlModel)
            {
                ClozeTestControlModel viewModel = richTextBox.DataContext as ClozeTestControlModel;
                propertyControl = PropertyControlCache.GetInstance(viewModel.Course).GetControl(DesignerItemType.ClozeTest, viewModel.Course, null) as TeachingTemplatePropertyControl;
                designerItem = viewModel.CurDesItem;
            }

            if (propertyControl != null)
            {
                TabControl tabControl = propertyControl.Content as TabControl;

                TabItem AnalyseElement = tabControl.Items[1] as TabItem;//解析
                ScrollViewer _ContentScrollViewer = AnalyseElement.Content as ScrollViewer;

                // A plain TextFontControl takes the place of the tagged ClozeTextFontControl.
                // Because of that, the next whole-test refresh finds no Tag match and rebuilds.
                TextFontControl AnaTextControl = new TextFontControl();
                AnaTextControl.DataContext = new TeachingTemplateFontViewModel();
                _ContentScrollViewer.Content = AnaTextControl;
                SetTextFontControl(AnaTextControl);

                // SetTextFontControl has already replaced the DataContext assigned two lines
                // above. The view model configured here is therefore the one it created.
                TeachingTemplateFontViewModel AnaFontControl = (TeachingTemplateFontViewModel)AnaTextControl.DataContext;
               // The box's Tag is expected to carry its FontModel. If it does not, the panel is
               // bound to a null model and the flag below is skipped.
               FontModel _FontModel = richTextBox.Tag as FontModel;
                AnaFontControl.designerItem = designerItem;
                AnaFontControl.IsAutoCalInfo = false;
                AnaFontControl.richTextBox = richTextBox;

                AnaFontControl.FontModelValueModel = _FontModel; 
                if (_FontModel != null)
                {
                    _FontModel.AutoChangeFamily = false;
                }
            }
        }

        /// <summary>
        /// 配置文字控件属性面板(只设置所有可见性)
        /// </summary>
        /// <param name="textFontCtrl"></param>
        private void SetTextFontControl(TextFontControl textFontCtrl)
        {
            // Replaces the control's DataContext with a new, empty font view model. Any model the
            // caller assigned earlier is discarded.
            textFontCtrl.DataContext = new TeachingTemplateFontViewModel();
            #region 设置相关可见性

            // 文字下划线相关按钮
            ToggleButton TextDecorationsTogBtn = textFontCtrl.FindName("TextDecorationsTogBtn") as ToggleButton;
            // Both underline toggles are looked up by name: the plain one is hidden and the
            // right-corner variant is shown. Each FindName result is used without a null check, so
            // the control's XAML must define every one of these names.
            TextDecorationsTogBtn.Visibility = Visibility.Collapsed;
            ToggleButton TextDecorationsWithRightCornerTogBtn = textFontCtrl.FindName("TextDecorationsWithRightCornerTogBtn") as ToggleButton;
            TextDecorationsWithRightCornerTogBtn.Visibility = Visibility.Visible;
            // 上下标按钮
            ToggleButton SuperscriptTogBtn = textFontCtrl.FindName("SuperscriptTogBtn") as ToggleButton;
            SuperscriptTogBtn.Visibility = Visibility.Collapsed;
            ToggleButton SubscriptTogBtn = textFontCtrl.FindName("SubscriptTogBtn") as ToggleButton;
            SubscriptTogBtn.Visibility = Visibility.Collapsed;

            // 文字对齐容器
            Border borderAlignment = textFontCtrl.FindName("borderAlignment") as Border;
            borderAlignment.Visibility = Visibility.Visible;

            //行间距
            Grid LineHeight = textFontCtrl.FindName("LineHeightGrid") as Grid;
            // Line-height and paragraph-spacing settings are hidden, leaving only the character
            // formatting and alignment shown above.
            LineHeight.Visibility = Visibility.Collapsed;
            //段落
            Grid LineParagraphHeight = textFontCtrl.FindName("ParagraphHeightGrid") as Grid;
            LineParagraphHeight.Visibility = Visibility.Collapsed;
            #endregion
        }
    }
}
