/*
 * Keeps the animation property panel in step with whatever is selected on the current page's
 * designer canvas. When UpdateProperty runs, it collects the selected top-level items and sets the
 * displayed name. It then walks the entrance, emphasis and exit button galleries and checks the
 * button whose text matches the shared animation, falling back to the "无" button. The preview
 * command replays the animations of the selected items, and the setting command toggles a popup
 * hosting a fresh NewAnimationSetControl. Course must be set, normally through
 * InitAnimationTemplate, before UpdateProperty, preview or the button sync can reach the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Effects;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// 动画视图模型
    /// </summary>
    public class NewAnimationControlViewModel : ObservableObject
    {
        #region 字段
        /// <summary>
        /// Selected top-level items of the current page; UpdateProperty clears and refills this
        /// same instance, which is created once in InitField.
        /// </summary>
        private List<DesignerItem> _controlList;
        private string _controlName;

        // 课件
        private Courseware _course;

        // 绑定控件
        private NewAnimationControl _bindingControl;
        #endregion

        #region 属性
        #region 通用属性
        /// <summary>
        /// 选中的控件列表
        /// </summary>
        public List<DesignerItem> ControlList
        {
            get { return _controlList; }
            set { _controlList = value; }
        }
        /// <summary>
        /// 控件名字
        /// </summary>
        public string ControlName
        {
            get { return _controlName; }
            set
            {
                _controlName = value;
                this.Notify("ControlName");
            }
        }
        /// <summary>
        /// 课件
        /// </summary>
        public Courseware Course
        {
            get { return _course; }
            set { _course = value; }
        }
        /// <summary>
        /// Canvas of the courseware's current page, or null while no course is set; UpdateProperty
        /// and SelectAnimationButton use it without a null check.
        /// </summary>
        private DesignerCanvas DesignerCanvas
        {
            get
            {
                if (Course != null)
                {
                    return Course.CurrentPage.DesingerCanvas;
                }
                return null;
            }
        }
        #endregion

        #region 入场动画

        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        private List<AnimationButtonBaseViewModel> _allEnterAniButtonVmList;
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        private List<AnimationButtonBaseViewModel> _curEnterAniButtonVmList;
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        public List<AnimationButtonBaseViewModel> CurEnterAniButtonVmList
        {
            get { return _curEnterAniButtonVmList; }
            set
            {
                _curEnterAniButtonVmList = value;
                this.Notify("CurEnterAniButtonVmList");
            }
        }

        private AnimationButtonBaseViewModel _selectedEnterAniButtonVm;
        /// <summary>
        /// 选择的入场动画按钮
        /// </summary>
        public AnimationButtonBaseViewModel SelectedEnterAniButtonVm
        {
            get { return _selectedEnterAniButtonVm; }
            set
            {
                _selectedEnterAniButtonVm = value;
                this.Notify("SelectedEnterAniButtonVm");
            }
        }
        /// <summary>
        /// 当前页索引
        /// </summary>
        private int _curEnterPageIndex;
        /// <summary>
        /// 样式模板
        /// </summary>
        private StyleTemplateViewModel _enterStyleTemplateViewModel;
        /// <summary>
        /// 样式模板
        /// </summary>
        public StyleTemplateViewModel EnterStyleTemplateViewModel
        {
            get { return _enterStyleTemplateViewModel; }
            set
            {
                _enterStyleTemplateViewModel = value;
                this.Notify("EnterStyleTemplateViewModel");
            }
        }

        #endregion

        #region 强调动画
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        private List<AnimationButtonBaseViewModel> _allStressAniButtonVmList;
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        private List<AnimationButtonBaseViewModel> _curStressAniButtonVmList;
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        public List<AnimationButtonBaseViewModel> CurStressAniButtonVmList
        {
            get { return _curStressAniButtonVmList; }
            set
            {
                _curStressAniButtonVmList = value;
                this.Notify("CurStressAniButtonVmList");
            }
        }

        private AnimationButtonBaseViewModel _selectedStressAniButtonVm;
        /// <summary>
        /// 选择的强调动画按钮
        /// </summary>
        public AnimationButtonBaseViewModel SelectedStressAniButtonVm
        {
            get { return _selectedStressAniButtonVm; }
            set
            {
                _selectedStressAniButtonVm = value;
                this.Notify("SelectedStressAniButtonVm");
            }
        }
        /// <summary>
        /// 当前页索引
        /// </summary>
        private int _curStressPageIndex;
        /// <summary>
        /// 样式模板
        /// </summary>
        private StyleTemplateViewModel _stressStyleTemplateViewModel;
        /// <summary>
        /// 样式模板
        /// </summary>
        public StyleTemplateViewModel StressStyleTemplateViewModel
        {
            get { return _stressStyleTemplateViewModel; }
            set
            {
                _stressStyleTemplateViewModel = value;
                this.Notify("StressStyleTemplateViewModel");
            }
        }

        #endregion

        #region 退场动画
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        private List<AnimationButtonBaseViewModel> _allQuitAniButtonVmList;
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        private List<AnimationButtonBaseViewModel> _curQuitAniButtonVmList;
        /// <summary>
        /// 当前页的动画按钮列表
        /// </summary>
        public List<AnimationButtonBaseViewModel> CurQuitAniButtonVmList
        {
            get { return _curQuitAniButtonVmList; }
            set
            {
                _curQuitAniButtonVmList = value;
                this.Notify("CurQuitAniButtonVmList");
            }
        }

        private AnimationButtonBaseViewModel _selectedQuitAniButtonVm;
        /// <summary>
        /// 选择的退场动画按钮
        /// </summary>
        public AnimationButtonBaseViewModel SelectedQuitAniButtonVm
        {
            get { return _selectedQuitAniButtonVm; }
            set
            {
                _selectedQuitAniButtonVm = value;
                this.Notify("SelectedQuitAniButtonVm");
            }
        }
        /// <summary>
        /// 当前页索引
        /// </summary>
        private int _curQuitPageIndex;
        /// <summary>
        /// 样式模板
        /// </summary>
        private StyleTemplateViewModel _quitStyleTemplateViewModel;
        /// <summary>
        /// 样式模板
        /// </summary>
        public StyleTemplateViewModel QuitStyleTemplateViewModel
        {
            get { return _quitStyleTemplateViewModel; }
            set
            {
                _quitStyleTemplateViewModel = value;
                this.Notify("QuitStyleTemplateViewModel");
            }
        }
        #endregion

        #region 绑定控件
        /// <summary>
        /// 获取动画控件
        /// </summary>
        public NewAnimationControl BindingControl
        {
            get { return this._bindingControl; }
        }
        #endregion

        #region 预览按钮是否可用
        /// <summary>
        /// 预览按钮是否可用
        /// 当选择的控件至少其中之一拥有动画的时候，才可用
        /// </summary>
        public bool IsPreviewButtonEnable
        {
            // Recomputed on every read, so bindings only see a new value after
            // UpdateIsPreviewButtonEnable raises the change notification.
            get
            {
                if (_controlList != null && DesignerCanvas != null)
                {
                    List<AnimationBase> aniList = DesignerCanvas.AniManager.AnimationList;
                    // True when at least one animation on the canvas targets a selected item, e.g.
                    // two selected items where only the second has an exit animation still give
                    // true.
                    if (aniList.Where(t => _controlList.Contains(t.UiControl)).Count() > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #endregion

        #region 命令
        /// <summary>
        /// 预览命令
        /// </summary>
        public ICommand PreviewCommand { get; set; }
        /// <summary>
        /// 设置命令
        /// </summary>
        public ICommand SettingCommand { get; set; }
        #endregion

        #region 构造函数、初始化

        /// <summary>
        /// InitField must run before anything touches the template view models or the control list,
        /// and it runs before the commands are created.
        /// </summary>
        public NewAnimationControlViewModel(NewAnimationControl bindingControl)
        {
            _bindingControl = bindingControl;
            InitField();
            InitCommand();
        }

        /// <summary>
        /// 初始化动画模板
        /// </summary>
        /// <param name="course"></param>
        public void InitAnimationTemplate(Courseware course)
        {
            // Stores the course so DesignerCanvas resolves, then hands each template view model
            // the matching named StyleTemplateControl inside the bound control; the names must
            // match those used by SelectAnimationButton.
            _course = course;
            // 入场动画模板
            _enterStyleTemplateViewModel.InitEnterAnimationTemplate(_bindingControl.FindName("AnimationAppearStyleTemplate")
                as StyleTemplateControl, _bindingControl);
            // 强调动画模板
            _stressStyleTemplateViewModel.InitStressAnimationTemplate(_bindingControl.FindName("AnimationStressStyleTemplate")
                as StyleTemplateControl, _bindingControl);
            // 退出动画模板
            _quitStyleTemplateViewModel.InitQuitAnimationTemplate(_bindingControl.FindName("AnimationQuitStyleTemplate")
                as StyleTemplateControl, _bindingControl);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 刷新属性列表
        /// </summary>
        public void UpdateProperty()
        {
            // Convenience overload that lets the button sync run the create command as usual.
            UpdateProperty(true);
        }
        /// <summary>
        /// 刷新属性列表
        /// </summary>
        /// <param name="canExecuteCommand">Is or not execute command</param>
        public void UpdateProperty(bool canExecuteCommand)
        {
            // Requires Course to be set, since DesignerCanvas.Children is read directly; the list
            // is rebuilt from scratch on every refresh.
            _controlList.Clear();
            foreach (DesignerItem child in DesignerCanvas.Children)
            {
                // Items with a non-empty ParentID belong to another item and are skipped, so only
                // top-level selections count here, unlike in preview.
                if (child.IsSelected && child.ParentID == Guid.Empty)
                {
                    _controlList.Add(child);
                }
            }
            // Several items show "多选对象", one item shows its own name, and with none selected
            // ControlName keeps its previous value.
            if (_controlList.Count > 1)
            {
                ControlName = "多选对象";
            }
            else if (_controlList.Count > 0)
            {
                ControlName = _controlList[0].ItemName;
            }
            // Each gallery is synced against its own animation type: entrance is Enter, emphasis
            // is Stress, exit is Quit.
            SelectAnimationButton("AnimationAppearStyleTemplate",
                            AnimatioanEnum.AnimationType.Enter, canExecuteCommand);
            // Each call reads ControlList as just rebuilt, so the galleries always reflect the
            // current selection.
            SelectAnimationButton("AnimationStressStyleTemplate",
                        AnimatioanEnum.AnimationType.Stress, canExecuteCommand);
            SelectAnimationButton("AnimationQuitStyleTemplate",
                        AnimatioanEnum.AnimationType.Quit, canExecuteCommand);
            // Preview availability depends on the refreshed ControlList, so it is notified after
            // the list is rebuilt.
            UpdateIsPreviewButtonEnable();
            // An open settings popup gets the canvas's full animation list again so its contents
            // follow the new selection.
            if (BindingControl.AniSetCtrlPopup.IsOpen)
            {
                NewAnimationSetControl ctrl = BindingControl.AniSetCtrlPopup.Child as NewAnimationSetControl;
                if (ctrl != null)
                {
                    ctrl.VM.RefreshAnimationList(DesignerCanvas.AniManager.AnimationList);
                }
            }
        }

        /// <summary>
        /// 刷新预览按钮是否可用
        /// </summary>
        public void UpdateIsPreviewButtonEnable()
        {
            // Only raises the change notification; the value itself is computed by
            // IsPreviewButtonEnable.
            this.Notify("IsPreviewButtonEnable");
        }
        #endregion

        #region 私有方法
        private void InitField()
        {
            // Each template view model is tied to its own button type: entrance, emphasis and
            // exit.
            _enterStyleTemplateViewModel = new StyleTemplateViewModel(DesignerItemType.EnterAnimationButtonMain);
            _stressStyleTemplateViewModel = new StyleTemplateViewModel(DesignerItemType.StressAnimationButtonMain);
            _quitStyleTemplateViewModel = new StyleTemplateViewModel(DesignerItemType.QuitAnimationButtonMain);
            _controlList = new List<DesignerItem>();
        }

        private void InitCommand()
        {
            // Both commands accept an object parameter; SettingCommand expects the Popup to
            // toggle.
            this.PreviewCommand = new DelegateCommand<object>(PreviewCommandExecute);
            this.SettingCommand = new DelegateCommand<object>(SettingCommandExecute);
        }

        /// <summary>
        /// 预览功能
        /// </summary>
        /// <param name="obj">控件元素</param>
        private void PreviewCommandExecute(object obj)
        {
            // Does nothing until a course is set.
            if (_course != null)
            {
                // Current animations are released before new ones are prepared for the selection.
                DesignerCanvas.AniManager.ReleaseAnimation();
                List<FrameworkElement> items = new List<FrameworkElement>();
                foreach (DesignerItem child in DesignerCanvas.Children)
                {
                    // Unlike UpdateProperty, every selected child is included here, whatever its
                    // ParentID.
                    if (child.IsSelected)
                    {
                        items.Add(child);
                    }
                }
                DesignerCanvas.AniManager.PrepareAnimation(items, true, true);
            }
        }

        /// <summary>
        /// 设置命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void SettingCommandExecute(object obj)
        {
            // Acts as a toggle: a second invoke while open just closes the popup.
            Popup ctrl = obj as Popup;
            if (ctrl.IsOpen)
            {
                ctrl.IsOpen = false;
                return;
            }
            // A new settings control bound to this view model is built on every open.
            NewAnimationSetControl animationSetControl = new NewAnimationSetControl(this);
            ctrl.Child = animationSetControl;
            ctrl.IsOpen = true;
            // Detaching before attaching keeps exactly one Closed subscription even though the
            // handler is added on every open.
            ctrl.Closed -= AniSetCtrlPopup_Closed;
            ctrl.Closed += AniSetCtrlPopup_Closed;
        }

        /// <summary>
        /// 当弹出框关闭时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AniSetCtrlPopup_Closed(object sender, EventArgs e)
        {
            Popup ctrl = sender as Popup;
            // Dropping the child on close means the next open starts from a freshly built settings
            // control.
            ctrl.Child = null;
        }

        /// <summary>
        /// 选中动画按钮
        /// </summary>
        private void SelectAnimationButton(string styleTemplateName, AnimatioanEnum.AnimationType aniType, bool canExecuteCommand = true)
        {
            // Looks up the gallery by name and does nothing if the bound control has no
            // StyleTemplateControl with that name.
            StyleTemplateControl templateControl = _bindingControl.FindName(styleTemplateName) as StyleTemplateControl;
            if (templateControl != null)
            {
                Grid gridContainer = (Grid)templateControl.FindName("gridContainer");
                PageBar pageBar = (PageBar)templateControl.FindName("pageBar");
                bool isSelected = false;
                AnimationButtonBaseViewModel noneRbVm = null;
                // Starts true only when something is selected; a single item skips the loop and
                // stays true.
                bool isEquals = ControlList.Count > 0;
                // Compares neighbouring items pairwise. With three items all having entrance
                // "Fly", pairs (0,1) and (1,2) match and isEquals stays true. If any item lacks an
                // animation of aniType, or the names differ, it becomes false.
                for (int i = 0; i < ControlList.Count - 1; i++)
                {
                    var aniA = DesignerCanvas.AniManager.AnimationList.Where(t => t.UiControl == ControlList[i]
                        && t.AniType == aniType).FirstOrDefault();
                    var aniB = DesignerCanvas.AniManager.AnimationList.Where(t => t.UiControl == ControlList[i + 1]
                        && t.AniType == aniType).FirstOrDefault();
                    if (aniA != null && aniB != null)
                    {
                        if (aniA.Name == aniB.Name)
                        {
                            continue;
                        }
                        else
                        {
                            isEquals = false;
                            break;
                        }
                    }
                    else
                    {
                        isEquals = false;
                        break;
                    }
                }
                // Starts at -1 so the first UniformGrid page is index 0 after the increment.
                int selectPageIndex = -1;
                foreach (UniformGrid uniformGrid in gridContainer.Children)
                {
                    // Each UniformGrid in the container is one page of buttons.
                    selectPageIndex++;
                    foreach (AnimationStyleTemplateControl child in uniformGrid.Children)
                    {
                        AnimationButtonBaseViewModel rbVm = child.DataContext as AnimationButtonBaseViewModel;
                        // Runs for every button on every page, whether or not a match is found.
                        rbVm.CheckDisableTypeList();
                        // Remembers the "无" button as the fallback when nothing matches.
                        if (rbVm.Text == "无")
                        {
                            noneRbVm = rbVm;
                        }

                        // Only when all selected items share the same animation is the button
                        // matching item 0's animation checked; the others are explicitly
                        // unchecked.
                        if (isEquals)
                        {
                            var tempList = DesignerCanvas.AniManager.AnimationList.Where(t => t.UiControl == ControlList[0]
                               && rbVm.Text == t.Name && t.AniType == aniType);
                            if (tempList != null && tempList.Count() > 0)
                            {
                                // CanExecuteCteateCommand holds canExecuteCommand only while
                                // IsSelected is assigned and is reset to true straight after, so
                                // passing false affects just this selection change.
                                rbVm.CanExecuteCteateCommand = canExecuteCommand;
                                rbVm.IsSelected = true;
                                rbVm.CanExecuteCteateCommand = true;
                                isSelected = true;
                                templateControl.IsOpenStoryboard = true;
                                // Turns the gallery to the page holding the matched button; if
                                // several buttons match, the last one's page wins.
                                templateControl.SelectIndex = selectPageIndex;
                            }
                            else
                            {
                                rbVm.IsSelected = false;
                            }
                        }

                    }
                }
                // Covers no selection, differing animations, or a name with no button: the "无"
                // button is checked instead.
                if (!isSelected)
                {
                    if (noneRbVm != null)
                    {
                        noneRbVm.CanExecuteCteateCommand = canExecuteCommand;
                        noneRbVm.IsSelected = true;
                        noneRbVm.CanExecuteCteateCommand = true;
                        templateControl.IsOpenStoryboard = true;
                        // The fallback always shows the first page.
                        templateControl.SelectIndex = 0;
                    }
                }
            }
        }

        #endregion
    }
}
