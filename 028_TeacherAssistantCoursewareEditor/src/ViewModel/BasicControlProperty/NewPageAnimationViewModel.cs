/*
 * Shows the current page's transition settings in the property panel and writes the user's edits
 * back to that page's animation manager. The settings are the transition, its speed, the push
 * direction, the delay and the mouse-click trigger. UpdateProperty copies the manager's values
 * into the backing fields and records the canvas it read in _lastDesignerCanvas. It also fills the
 * speed and direction lists when needed and selects the matching button in the style template. The
 * delay and mouse-click setters only write back while that recorded canvas is still the current
 * one, and the loading flags stop index changes from being written while the lists are filled.
 * InitAnimationTemplate must set the courseware before UpdateProperty runs, because UpdateProperty
 * reads AniManager on the current page's canvas, and DesignerCanvas is null without a course.
 */
using System;
using System.Linq;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Collections.ObjectModel;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using System.Xml.Linq;

using System.Windows;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Page;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// Wraps one StylesItemModel for binding. The getter creates an empty model on first read, so
    /// bindings always get an instance. Setting null means the next read creates a fresh model.
    /// </summary>
    public class StylesItemViewModel : ObservableObject
    {
        StylesItemModel _stylesItemModel;
        public StylesItemModel StylesItemModel
        {
            get
            {
                if (_stylesItemModel == null)
                    _stylesItemModel = new StylesItemModel();
                return _stylesItemModel;
            }
            set
            {
                _stylesItemModel = value;
                Notify("StylesItemModel");
            }
        }

    }

    /// <summary>
    /// 页切换动画方式
    /// </summary>
    public class NewPageAnimationViewModel : ObservableObject
    {
        /// <summary>
        /// The panel view. FindName calls on it locate the named StyleTemplateControl that holds
        /// the transition buttons.
        /// </summary>
        private NewPageAnimation _bindingControl;
        private StyleTemplateViewModel _pageStyleTemplateViewModel;

        /// <summary>
        /// 当前打开的课件
        /// </summary>
        private Courseware _course;
        /// <summary>
        /// Plain field access with no change notification. Bindings on Course are not refreshed
        /// when it is replaced.
        /// </summary>
        public Courseware Course { get { return _course; } set { _course = value; } }
        /// <summary>
        /// 当前DesignerCanvas对象
        /// </summary>
        DesignerCanvas DesignerCanvas
        {
            get
            {
                // Re-read on every access through the course's current page, so the value follows
                // page switches without any notification.
                if (Course != null)
                    return Course.CurrentPage.DesingerCanvas;
                else
                    return null;
            }
        }
        /// <summary>
        /// 是否开启鼠标点击触发切换动画
        /// </summary>
        private bool _isEnableMouseClick;
        public bool IsEnableMouseClick
        {
            get { return _isEnableMouseClick; }
            set
            {
                _isEnableMouseClick = value;
                // Writes to the manager only if the canvas read by the last UpdateProperty is
                // still current. This keeps a value bound for one page from being written onto a
                // different page before the panel refreshes.
                if (_lastDesignerCanvas == DesignerCanvas)
                    DesignerCanvas.AniManager.IsEnableMouseClick = _isEnableMouseClick;

                Notify("IsEnableMouseClick");
            }
        }
        /// <summary>
        /// 是否启用延时触发切换动画
        /// </summary>
        private bool _isEnableDelay;
        public bool IsEnableDelay
        {
            get { return _isEnableDelay; }
            set
            {
                _isEnableDelay = value;
                if (_lastDesignerCanvas == DesignerCanvas)
                {
                    // When the delay is enabled, the stored _delay is also pushed, so the manager
                    // starts from the value shown in the panel.
                    DesignerCanvas.AniManager.IsEnablePageDelay = value;
                    if (_isEnableDelay)
                    {
                        DesignerCanvas.AniManager.PageDelay = _delay;
                    }
                    else
                    {
                        if (_lastDesignerCanvas == DesignerCanvas)
                            DesignerCanvas.AniManager.PageDelay = _delay;
                    }
                }
                Notify("IsEnableDelay");
            }
        }
        /// <summary>
        /// 延时时间
        /// </summary>
        private double _delay;
        public double Delay
        {
            get { return _delay; }
            set
            {
                // The delay is always stored but only pushed while the delay is enabled. For
                // example, with the delay off, setting 5 leaves the manager's PageDelay unchanged
                // until IsEnableDelay is switched on, which then pushes 5.
                _delay = value;
                if (_isEnableDelay)
                {
                    if (_lastDesignerCanvas == DesignerCanvas)
                        DesignerCanvas.AniManager.PageDelay = _delay;
                }
                Notify("Delay");
            }
        }
        /// <summary>
        /// 速度集合
        /// </summary>
        private ObservableCollection<NewAnimationSetControlViewModel.SpeedType> _speedTypeList;
        public ObservableCollection<NewAnimationSetControlViewModel.SpeedType> SpeedTypeList
        {
            get { return _speedTypeList; }
            set
            {
                _speedTypeList = value;
                Notify("SpeedTypeList");
            }
        }
        /// <summary>
        /// 选择的速度
        /// </summary>
        private NewAnimationSetControlViewModel.SpeedType _selectedSpeedType;
        public NewAnimationSetControlViewModel.SpeedType SelectedSpeedType
        {
            get { return _selectedSpeedType; }
            set
            {
                _selectedSpeedType = value;
                Notify("SelectedSpeedType");
            }
        }
        /// <summary>
        /// 选择的速度
        /// </summary>
        private int _selectedSpeedTypeIndex;
        public int SelectedSpeedTypeIndex
        {
            get { return _selectedSpeedTypeIndex; }
            set
            {
                // Converts the chosen option's Time in seconds to ticks. For example, index 1
                // (Time 2) gives 2 × 10,000,000 = 20,000,000 ticks, a 2-second Duration. Nothing
                // is written while _isLoadSpeedType is set.
                _selectedSpeedTypeIndex = value;
                //速度发生变化
                if (!_isLoadSpeedType)
                {
                    if (DesignerCanvas.AniManager.PageAnimation != null)
                        DesignerCanvas.AniManager.PageAnimation.Duration = new TimeSpan((long)(SpeedTypeList[value].Time * TimeSpan.TicksPerSecond));
                }
                Notify("SelectedSpeedTypeIndex");
            }
        }
        /// <summary>
        /// 是否正在加载速度选项
        /// </summary>
        private bool _isLoadSpeedType;
        /// <summary>
        /// 速度选项控件是否可用
        /// </summary>
        public bool IsSpeedTypeEnable
        {
            // True only when the current page has a transition. The panel sees a new value only
            // when UpdateProperty raises its notification.
            get
            {
                if (DesignerCanvas.AniManager.PageAnimation != null)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        ///特殊效果方向集合
        /// </summary>
        private ObservableCollection<AnimationSubEffectOptionViewModel> _effectOptionVmList;
        public ObservableCollection<AnimationSubEffectOptionViewModel> EffectOptionVmList
        {
            get { return _effectOptionVmList; }
            set
            {
                _effectOptionVmList = value;
                Notify("EffectOptionVmList");
            }
        }
        /// <summary>
        /// 选择的四个方向
        /// </summary>
        private AnimationSubEffectOptionViewModel _selectedEffectOption;
        public AnimationSubEffectOptionViewModel SelectedEffectOption
        {
            get { return _selectedEffectOption; }
            set
            {
                _selectedEffectOption = value;
                Notify("SelectedEffectOption");
            }
        }
        /// <summary>
        /// 选择的四个方向
        /// </summary>
        private int _selectedEffectOptionIndex;
        public int SelectedEffectOptionIndex
        {
            get { return _selectedEffectOptionIndex; }
            set
            {
                // The chosen entry's Value is applied as the push direction, but only when the
                // page's transition is a PagePushOnAnimation. Writes are suppressed while the
                // direction list is being loaded.
                _selectedEffectOptionIndex = value;
                //切换动画特殊效果方向发生变化
                if (!_isLoadEffectOption)
                {
                    if (DesignerCanvas.AniManager.PageAnimation != null)
                        if (DesignerCanvas.AniManager.PageAnimation is PagePushOnAnimation)
                        {
                            PagePushOnAnimation pageAni = DesignerCanvas.AniManager.PageAnimation as PagePushOnAnimation;
                            pageAni.PushOnEffOption.FourDir = (FourDirectionEnum)EffectOptionVmList[value].Value;
                        }
                }
                Notify("SelectedEffectOptionIndex");
            }
        }
        /// <summary>
        /// 是否正在加载特殊效果方向选项
        /// </summary>
        private bool _isLoadEffectOption;
        private bool _isEffectOptionControlEnable;
        /// <summary>
        /// 特殊效果方向选项控件是否可用
        /// </summary>
        public bool IsEffectOptionControlEnable
        {
            get
            {
                // Enables the direction selector only for a push transition. Like the other
                // computed flags, it is refreshed by UpdateProperty.
                if (DesignerCanvas.AniManager.PageAnimation != null)
                    if (DesignerCanvas.AniManager.PageAnimation is PagePushOnAnimation)
                    {
                        return true;
                    }
                return false;
            }
        }

        /// <summary>
        /// 预览按钮是否可用
        /// </summary>
        public bool IsPreviewButtonEnable
        {
            get
            {
                // Checks DesignerCanvas for null first, so with no course loaded the preview
                // button is simply disabled.
                if (DesignerCanvas != null)
                    if (DesignerCanvas.AniManager.PageAnimation != null)
                        return true;
                return false;
            }
        }
        /// <summary>
        /// 预览切换动画命令
        /// </summary>
        public ICommand PreviewPageAnimationCommand { get; set; }
        /// <summary>
        /// 应用到所有页切换动画命令
        /// </summary>
        public ICommand ApplyOnAllCommand { get; set; }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bindingControl"></param>
        public NewPageAnimationViewModel(NewPageAnimation bindingControl)
        {
            // InitField runs before InitCommand so the template view model, the lists and the
            // defaults exist before any command or binding can reach them.
            _bindingControl = bindingControl;
            InitField();
            InitCommand();
        }
        /// <summary>
        /// 初始化切换动画模板
        /// </summary>
        public void InitAnimationTemplate(Courseware course)
        {
            // Stores the course and builds the transition buttons into the named template control.
            // This must happen before UpdateProperty, which reads the course's current page.
            _course = course;
            _pageStyleTemplateViewModel.InitPageAnimationTemplate(_bindingControl.FindName("AnimationPageStyleTemplate") as StyleTemplateControl, _bindingControl);
        }
        /// <summary>
        /// 设置各个控件属性
        /// </summary>
        public void UpdateProperty()
        {
            // Refreshes the panel with command execution allowed.
            UpdateProperty(true);
        }
        /// <summary>
        /// 设置各个控件属性
        /// </summary>
        public void UpdateProperty(bool canExecuteCommand)
        {
            // Records the canvas first. Every later setter guard then compares equal to this page
            // until the next refresh.
            _lastDesignerCanvas = DesignerCanvas;
            // A page with a transition gets its button, speed and possibly direction selected. A
            // page without one falls through to clearing the lists.
            if (DesignerCanvas.AniManager.PageAnimation != null)//当前页的切换动画属性
            {
                //选择切换动画
                SelectAnimationButton("AnimationPageStyleTemplate", false);
                //加载速度选择项
                if (SpeedTypeList.Count == 0)
                    LoadSpeedTypeList();
                //选中速度
                SelectSpeedType(DesignerCanvas.AniManager.PageAnimation);
                // The push transition is recognized by its Name. Only that transition loads and
                // selects the four directions; any other transition clears the list so the
                // direction selector is empty.
                if (DesignerCanvas.AniManager.PageAnimation.Name == "推进")
                {
                    //加载特殊效果方向选项
                    if (_effectOptionVmList.Count == 0)
                        LoadEffectOptionList();
                    //选中方向
                    SelectEffectOption(DesignerCanvas.AniManager.PageAnimation);
                }
                else
                {
                    _effectOptionVmList.Clear();
                }
            }
            else
            {
                // With no transition, both option lists are emptied. SelectAnimationButton then
                // falls back to the "无" button because no name can match.
                SpeedTypeList.Clear();
                _effectOptionVmList.Clear();
                SelectAnimationButton("AnimationPageStyleTemplate", false);
            }
            //触发切换动画的延时时间
            _isEnableDelay = DesignerCanvas.AniManager.IsEnablePageDelay;
            _delay = DesignerCanvas.AniManager.PageDelay;
            _isEnableMouseClick = DesignerCanvas.AniManager.IsEnableMouseClick;
            Notify("IsEnableMouseClick");
            Notify("IsEnableDelay");
            Notify("Delay");
            // These computed flags have no setters, so this is the only place their bindings are
            // told to re-read.
            Notify("IsEffectOptionControlEnable");
            Notify("IsSpeedTypeEnable");
            Notify("IsPreviewButtonEnable");
        }

        /// <summary>
        /// The canvas read by the last UpdateProperty. The setters compare it with the current
        /// DesignerCanvas before writing.
        /// </summary>
        private DesignerCanvas _lastDesignerCanvas;

        #region 初始化
        /// <summary>
        /// 初始化当前对象
        /// </summary>
        private void InitField()
        {
            // Initial state: mouse-click trigger on, delay off, delay value 1. Both lists stay
            // empty until UpdateProperty loads them.
            _pageStyleTemplateViewModel = new StyleTemplateViewModel(DesignerItemType.PageAnimationSetStyleTemlate);
            _speedTypeList = new ObservableCollection<NewAnimationSetControlViewModel.SpeedType>();
            _effectOptionVmList = new ObservableCollection<AnimationSubEffectOptionViewModel>();
            _isEnableMouseClick = true;
            _isEnableDelay = false;
            _isLoadSpeedType = false;
            _delay = 1;
        }
        /// <summary>
        /// 初始化命令变量
        /// </summary>
        private void InitCommand()
        {
            // Both commands ignore their parameter.
            PreviewPageAnimationCommand = new DelegateCommand<object>(this.PreviewPageAnimationCommandExecute);
            ApplyOnAllCommand = new DelegateCommand<object>(this.ApplyOnAllCommandExecute);
        }
        #endregion
        #region 选择动画控件
        /// <summary>
        /// 选择页切换动画控件
        /// </summary>
        /// <param name="styleTemplateName">控件名</param>
        private void SelectAnimationButton(string styleTemplateName, bool canExecuteCommand = true)
        {
            if (DesignerCanvas != null)
            {
                // Scans every button in the template and selects the one whose Text equals the
                // page transition's Name, clearing all the others. selctIndex counts the
                // UniformGrid pages, so a match in the third grid gives SelectIndex 2 and shows
                // that page. During the IsSelected change, CanExecuteCteateCommand holds the
                // passed flag, and it is then set back to true.
                StyleTemplateControl sysDefTemplates = _bindingControl.FindName(styleTemplateName) as StyleTemplateControl;
                if (sysDefTemplates != null)
                {
                    Grid styleList = (Grid)sysDefTemplates.FindName("gridContainer");
                    PageBar pageBar = (PageBar)sysDefTemplates.FindName("pageBar");
                    AnimationButtonBaseViewModel noneAniVm = null;
                    bool isSelected = false;
                    int selctIndex = -1;
                    foreach (UniformGrid child in styleList.Children)
                    {
                        selctIndex += 1;
                        foreach (RadioButton radioButton in child.Children)
                        {
                            AnimationButtonBaseViewModel vm = radioButton.DataContext as AnimationButtonBaseViewModel;
                            if (vm.Text == "无")
                                noneAniVm = vm;
                            if (DesignerCanvas.AniManager.PageAnimation != null && vm.Text == DesignerCanvas.AniManager.PageAnimation.Name)
                            {
                                vm.CanExecuteCteateCommand = canExecuteCommand;
                                vm.IsSelected = true; //改变选择的按钮
                                vm.CanExecuteCteateCommand = true;
                                isSelected = true;
                                sysDefTemplates.IsOpenStoryboard = true;
                                sysDefTemplates.SelectIndex = selctIndex;//改变显示动画页
                            }
                            else vm.IsSelected = false;
                        }
                    }
                    // If no button matched, the "无" button is selected and the first template page
                    // is shown.
                    if (!isSelected && noneAniVm != null)//当没有检测到具体动画时，选中"无"
                    {
                        noneAniVm.CanExecuteCteateCommand = canExecuteCommand;
                        noneAniVm.IsSelected = true;
                        noneAniVm.CanExecuteCteateCommand = true;
                        sysDefTemplates.IsOpenStoryboard = true;
                        sysDefTemplates.SelectIndex = 0;//改变显示动画页
                    }
                }
            }
        }
        #endregion

        #region 初始化速度和特殊效果方向选项
        /// <summary>
        /// 加载速度选项可供选择的速度
        /// </summary>
        private void LoadSpeedTypeList()
        {
            // While the flag is set, any SelectedSpeedTypeIndex value set during loading leaves
            // the animation's duration untouched. The list order defines the index mapping: 0 is 1
            // s, 1 is 2 s, 2 is 3 s. The index is reset to -1 until SelectSpeedType picks a match.
            _isLoadSpeedType = true;
            _speedTypeList.Add(new NewAnimationSetControlViewModel.SpeedType() { Name = "快速", Time = 1 });
            _speedTypeList.Add(new NewAnimationSetControlViewModel.SpeedType() { Name = "中速", Time = 2 });
            _speedTypeList.Add(new NewAnimationSetControlViewModel.SpeedType() { Name = "慢速", Time = 3 });
            _selectedSpeedTypeIndex = -1;
            Notify("SelectedSpeedTypeIndex");
            _isLoadSpeedType = false;
        }
        /// <summary>
        /// 加载特殊效果方向选项可供选择的方向
        /// </summary>
        private void LoadEffectOptionList()
        {
            // Same pattern as the speed list. The list order fixes the mapping: 0 is FromBottom, 1
            // is FromLeft, 2 is FromRight, 3 is FromTop.
            _isLoadEffectOption = true;
            _effectOptionVmList.Clear();
            _effectOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自底部", Value = FourDirectionEnum.FromBottom });
            _effectOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自左侧", Value = FourDirectionEnum.FromLeft });
            _effectOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自右侧", Value = FourDirectionEnum.FromRight });
            _effectOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自顶部", Value = FourDirectionEnum.FromTop });
            _selectedEffectOptionIndex = -1;
            Notify("SelectedEffectOptionIndex");
            _isLoadEffectOption = false;
        }
        /// <summary>
        /// 选择速度
        /// </summary>
        /// <param name="aniBase"></param>
        private void SelectSpeedType(AnimationBase aniBase)
        {
            // Matches by exact equality of Time with Duration.TotalSeconds. A duration such as 1.5
            // s matches no entry and leaves the index at its previous value. The backing field is
            // written, so the duration is not reassigned.
            int index = -1;
            foreach (NewAnimationSetControlViewModel.SpeedType item in SpeedTypeList)
            {
                index += 1;
                if (item.Time == aniBase.Duration.TotalSeconds)
                {
                    _selectedSpeedTypeIndex = index;
                    Notify("SelectedSpeedTypeIndex");
                }
            }
        }
        /// <summary>
        /// 选择效果方向
        /// </summary>
        /// <param name="aniBase"></param>
        private void SelectEffectOption(AnimationBase aniBase)
        {

            // Selects the entry whose Value equals the push animation's FourDir. For example,
            // FromRight selects index 2.
            if (aniBase is PagePushOnAnimation)
            {
                PagePushOnAnimation pagePushAni = aniBase as PagePushOnAnimation;

                int index = -1;
                foreach (AnimationSubEffectOptionViewModel item in EffectOptionVmList)
                {
                    index += 1;
                    if ((FourDirectionEnum)item.Value == pagePushAni.PushOnEffOption.FourDir)
                    {
                        _selectedEffectOptionIndex = index;
                        Notify("SelectedEffectOptionIndex");
                    }
                }
            }
        }
        #endregion

        #region 命令执行函数

        /// <summary>
        /// 预览切换动画命令执行函数
        /// </summary>
        /// <param name="obj"></param>
        void PreviewPageAnimationCommandExecute(object obj)
        {
            // Releases any prepared transition before preparing it again on the canvas's parent
            // element, which replays it in the editor.
            if (_course != null)
            {
                if (DesignerCanvas.AniManager.PageAnimation != null)
                {
                    DesignerCanvas.AniManager.ReleasePageAnimation();
                    DesignerCanvas.AniManager.PreparePageAnimation((DesignerCanvas.Parent as FrameworkElement));
                }
            }
        }
        /// <summary>
        /// 应用到所有页切换动画命令执行函数
        /// </summary>
        /// <param name="obj"></param>
        void ApplyOnAllCommandExecute(object obj)
        {
            // Asks for confirmation first; the pages are only changed when the dialog returns
            // true.
            LocalMessageBox message = new LocalMessageBox("", "是否确认设置所有课件页的切换动画效果，与此页的切换动画效果相同？", true,false);
            bool? dialogResult = message.ShowDialog();

            if (dialogResult.Value)
            {
                if (_course != null)
                {
                    // One aggregate holds a model for each changed page and is pushed once at the
                    // end, so a single undo restores every page.
                    ChageAllPageAnimation pageManagerModel = new ChageAllPageAnimation();
                    foreach (CoursePage page in _course.PageList)
                    {
                        ChangPageAnimationModel currentPageModel = new ChangPageAnimationModel();
                        // The current page is skipped, because its settings are the source being
                        // copied.
                        if (page != _course.CurrentPage)
                        {
                        // Pages that have not been loaded yet are first deserialized from their
                        // saved XML so their DesingerCanvas and manager exist. They are then
                        // marked loaded and changed.
                        if (!page.IsLoaded&&_course.PageSerializeXml.Keys.Contains(page))
                        {
                            SaveAndLoadInstance.GetInstance(_course).CoursewareLoadInstance.LoadPage(
                                _course.PageSerializeXml[page].FirstNode as XElement, 
                                page, 1, 1, false, false, false);
                            page.IsLoaded = true;
                            page.DesingerCanvas.IsChanged = true;
                        }
                        currentPageModel.CurrentPage=page.DesingerCanvas;
                        // The old values are captured after the page is loaded and before its
                        // transition is changed, so undo can put them back.
                        currentPageModel.OldPageAnimation=page.DesingerCanvas.AniManager.PageAnimation;
                        currentPageModel.OldPageDelay=page.DesingerCanvas.AniManager.PageDelay;
                        currentPageModel.OldIsEnablePageDelay=page.DesingerCanvas.AniManager.IsEnablePageDelay;
                        currentPageModel.OldIsEnableMouseClick=page.DesingerCanvas.AniManager.IsEnableMouseClick;
                        //更每页样式按钮
                        StyleTemplateControl sysDefTemplates = (_bindingControl.FindName("AnimationPageStyleTemplate") as StyleTemplateControl);
                        
                            #region AnimationPageStyleTemplate控件设置页切换动画按钮选择改变
                                Grid styleList = (Grid)sysDefTemplates.FindName("gridContainer");
                                foreach (UniformGrid child in styleList.Children)
                                {
                                    foreach (RadioButton radioButton in child.Children)
                                    {
                                        AnimationButtonBaseViewModel vm = radioButton.DataContext as AnimationButtonBaseViewModel;
                                        if (vm.IsSelected == true)
                                        {
                                            if (vm.Text == "无")
                                            {
                                                // Choosing "无" removes the target page's transition.
                                                page.DesingerCanvas.AniManager.PageAnimation = null;
                                            }
                                            else
                                            {
                                                page.DesingerCanvas.AniManager.PageAnimation = vm.GetAnimation(page.DesingerCanvas);
                                                // The speed and direction come from the current
                                                // combo box selections, in the same seconds-to-ticks
                                                // form used by SelectedSpeedTypeIndex. With no speed
                                                // selected, the current page's duration is used.
                                                if (SelectedSpeedTypeIndex >= 0 && SelectedSpeedTypeIndex < SpeedTypeList.Count)
                                                    page.DesingerCanvas.AniManager.PageAnimation.Duration = new TimeSpan((long)(SpeedTypeList[SelectedSpeedTypeIndex].Time * TimeSpan.TicksPerSecond));
                                                else if (DesignerCanvas.AniManager.PageAnimation != null)
                                                    page.DesingerCanvas.AniManager.PageAnimation.Duration = DesignerCanvas.AniManager.PageAnimation.Duration;
                                                if (page.DesingerCanvas.AniManager.PageAnimation is PagePushOnAnimation)
                                                {
                                                    PagePushOnAnimation pageAni = page.DesingerCanvas.AniManager.PageAnimation as PagePushOnAnimation;
                                                    // Copies the direction chosen in the panel onto the
                                                    // new push transition.
                                                    pageAni.PushOnEffOption.FourDir = (FourDirectionEnum)EffectOptionVmList[SelectedEffectOptionIndex].Value;
                                                }
                                            }
                                            // The delay, mouse-click and delay-enabled settings
                                            // come from the panel's current values and are copied
                                            // together with the transition.
                                            page.DesingerCanvas.AniManager.PageDelay = _delay;
                                            page.DesingerCanvas.AniManager.IsEnableMouseClick = _isEnableMouseClick;
                                            page.DesingerCanvas.AniManager.IsEnablePageDelay = IsEnableDelay;
                                        }
                                    }
                                }
                                #endregion
                                // Marks the page as modified, then records the new values next to
                                // the old ones for redo.
                                page.DesingerCanvas.IsChanged = true;
                                currentPageModel.NewPageAnimation=page.DesingerCanvas.AniManager.PageAnimation;
                                currentPageModel.NewPageDelay=page.DesingerCanvas.AniManager.PageDelay;
                                currentPageModel.NewIsEnablePageDelay=page.DesingerCanvas.AniManager.IsEnablePageDelay;
                                currentPageModel.NewIsEnableMouseClick=page.DesingerCanvas.AniManager.IsEnableMouseClick;
                                pageManagerModel.PageList.Add(currentPageModel);
                        }
                    }
                    // Registers the whole batch as one page-manager undo step.
                    Course.UndoRedo.PushPageManagerUndoActionList(pageManagerModel);
                }
            }
        }
        #endregion
    }
}
