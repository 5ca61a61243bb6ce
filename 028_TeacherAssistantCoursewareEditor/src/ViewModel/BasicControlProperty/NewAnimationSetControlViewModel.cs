/*
 * Exposes the current page's animation list as editable rows (AnimationBaseViewModel) for a
 * settings panel, and writes edits back to the animations and to the page's animation manager. The
 * row list _aniVMList is shared state: its order is the play order, and ReOrderAnimation copies it
 * into the manager's AnimationList and renumbers the rows. When the selection changes, the command
 * fills the trigger, speed and sub-effect lists, then picks the values that match the selected
 * animations. The _isLoad flags let the Selected* setters store a value without pushing it into
 * animations while a list is being built. Most commands reach the page through _aniCtrlVm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.Converter;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Interface;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    /// <summary>
    /// 动作集控件的ViewModel
    /// </summary>
    public class NewAnimationSetControlViewModel : ObservableObject
    {
        #region 属性定义

        /// <summary>
        /// Filled by LoadTriggerTypeList only while it is empty and something is selected. It is
        /// cleared when the selection becomes empty, so the next selection fills it again.
        /// </summary>
        private ObservableCollection<TriggerType> _triggerTypeList;
        /// <summary>
        /// 动画出发方式列表（单击，同时，之后）
        /// </summary>
        public ObservableCollection<TriggerType> TriggerTypeList
        {
            get { return _triggerTypeList; }
            set
            {
                _triggerTypeList = value;
                Notify("TriggerTypeList");
            }
        }

        private TriggerType _selectedTriggerType;
        /// <summary>
        /// 选择的触发方式（单击，同时，之后）
        /// </summary>
        public TriggerType SelectedTriggerType
        {
            get { return _selectedTriggerType; }
            set
            {
                _selectedTriggerType = value;
                // Unless a list load is in progress, the chosen start type is written into every
                // selected animation. Renumbering then runs in both cases, because an
                // AtSameTimeLast animation loses its own serial number.
                if (!_isLoadTriggerType)
                {
                    // The selected rows are copied into a List so that List.ForEach can be used.
                    // Each row's AniBase gets the new StartType.
                    _aniVMList.
                        Where(t => t.IsSelected).ToList()
                        .ForEach(t =>
                        {
                            t.AniBase.AnimationStartType = value.StartType;
                        });
                }
                // 设置动画序号
                SetSerialNumber();
                Notify("SelectedTriggerType");
            }
        }

        /// <summary>
        /// Set to -1 only by SelectTriggerType, when the selected animations have different start
        /// types. It is not otherwise kept in step with SelectedTriggerType.
        /// </summary>
        private int _selectedTriggerTypeIndex;
        /// <summary>
        /// 选择的触发方式的索引（单击，同时，之后）
        /// </summary>
        public int SelectedTriggerTypeIndex
        {
            get { return _selectedTriggerTypeIndex; }
            set
            {
                _selectedTriggerTypeIndex = value;
                Notify("SelectedTriggerTypeIndex");
            }
        }

        /// <summary>
        /// 触发方式控件是否可以编辑
        /// </summary>
        public bool IsTriggerTypeEnable
        {
            get
            {
                // True as soon as at least one row is selected. Because it is computed,
                // AnimationSelectionChangedCommandExecute raises its change notification by hand.
                if (AniVMList.Where(t => t.IsSelected).Count() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Holds the five durations added by LoadSpeedTypeList. Like the trigger list, it is
        /// cleared when nothing is selected.
        /// </summary>
        private ObservableCollection<SpeedType> _speedTypeList;
        /// <summary>
        /// 时间（0.5s,1s,2s,3s,5s）
        /// </summary>
        public ObservableCollection<SpeedType> SpeedTypeList
        {
            get { return _speedTypeList; }
            set
            {
                _speedTypeList = value;
                Notify("SpeedTypeList");
            }
        }

        private SpeedType _selectedSpeedType;
        /// <summary>
        /// 选择的播放速度（0.5s,1s,2s,3s,5s）
        /// </summary>
        public SpeedType SelectedSpeedType
        {
            get { return _selectedSpeedType; }
            set
            {
                _selectedSpeedType = value;
                // Outside a load, the duration goes to every selected animation and to each of its
                // child animations, so nested parts play for the same time.
                if (!_isLoadSpeedType)
                {
                    _aniVMList.
                        Where(t => t.IsSelected).ToList()
                        .ForEach(t =>
                        {
                            // Seconds become ticks. For example, Time 0.5 times 10,000,000 ticks
                            // per second gives 5,000,000 ticks, which is half a second.
                            t.AniBase.Duration = new TimeSpan((long)(value.Time * TimeSpan.TicksPerSecond));
                            // 嵌套动画的时间也要更新
                            t.AniBase.ChildAnimationList.ForEach(m =>
                                {
                                    m.Duration = new TimeSpan((long)(value.Time * TimeSpan.TicksPerSecond));
                                });
                        });
                }
                Notify("SelectedSpeedType");
            }
        }

        /// <summary>
        /// Set to -1 by SelectSpeedType when the selected animations have different durations.
        /// Otherwise it is left untouched.
        /// </summary>
        private int _selectedSpeedTypeIndex;
        /// <summary>
        /// 动作速度的索引（0.5s,1s,2s,3s,5s）
        /// </summary>
        public int SelectedSpeedTypeIndex
        {
            get { return _selectedSpeedTypeIndex; }
            set
            {
                _selectedSpeedTypeIndex = value;
                Notify("SelectedSpeedTypeIndex");
            }
        }

        /// <summary>
        /// 速度控件是否可以编辑
        /// </summary>
        public bool IsSpeedTypeEnable
        {
            get
            {
                if (AniVMList.Where(t => t.IsSelected).Count() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// LoadEffectOptionList replaces this whole collection rather than filling it. It is either
        /// a new empty collection or the first selected row's own SubEffOptionVmList instance.
        /// </summary>
        private ObservableCollection<AnimationSubEffectOptionViewModel> _effectOptionVmList;
        /// <summary>
        /// 动画子效果列表
        /// </summary>
        public ObservableCollection<AnimationSubEffectOptionViewModel> EffectOptionVmList
        {
            get { return _effectOptionVmList; }
            set
            {
                _effectOptionVmList = value;
                Notify("EffectOptionVmList");
            }
        }

        private AnimationSubEffectOptionViewModel _selectedEffectOption;
        /// <summary>
        /// 选中的动画效果
        /// </summary>
        public AnimationSubEffectOptionViewModel SelectedEffectOption
        {
            get { return _selectedEffectOption; }
            set
            {
                _selectedEffectOption = value;
                // Outside a load, the same sub-effect view model is assigned to every selected
                // row's SelectedSubEffectOption.
                if (!_isLoadEffectOption)
                {
                    _aniVMList.
                        Where(t => t.IsSelected).ToList()
                        .ForEach(t =>
                        {
                            t.SelectedSubEffectOption = value;
                        });
                }
                Notify("SelectedEffectOption");
            }
        }

        /// <summary>
        /// Only SetEffectOptionState sets this, either to the first selected row's
        /// SelectedSubEffectOptionIndex or to -1. The setter only raises a notification and changes
        /// no animation.
        /// </summary>
        private int _selectedEffectOptionIndex;
        /// <summary>
        /// 选中的动画效果的索引
        /// </summary>
        public int SelectedEffectOptionIndex
        {
            get { return _selectedEffectOptionIndex; }
            set
            {
                _selectedEffectOptionIndex = value;
                Notify("SelectedEffectOptionIndex");
            }
        }

        /// <summary>
        /// 动画效果的取值合法判断
        /// 如果单个控件有有多个动画，
        /// 那么对应多个动画也对应多个动画效果
        /// 这个时候需要判断当前动画效果集的取值合法性，
        /// 合法时相当于发现这个属性和其他控件相同属性一样，
        /// 不合法时就激活控件的属性编辑功能
        /// </summary>
        public bool IsEffectOptionControlEnable
        {
            get
            {
                // One selected row is enough if it has at least one effect option entry. With
                // several rows, each adjacent pair must have non-null effect options, the same
                // EffectOptionType, the same runtime option type and, when both have option
                // entries, the same number of sub-options. For rows A, B, C, the pairs A-B and B-C
                // are checked, and any mismatch gives false. No selection gives false.
                List<AnimationBaseViewModel> selectedAnimationVM = AniVMList.Where(t => t.IsSelected).ToList();
                if (selectedAnimationVM.Count == 1 && selectedAnimationVM[0].AniEffOptionVmList.Count > 0)
                {
                    return true;
                }
                else if (selectedAnimationVM.Count > 1)
                {
                    for (int i = 0; i < selectedAnimationVM.Count - 1; i++)
                    {
                        if (selectedAnimationVM[i].AniBase.EffectOption == null || selectedAnimationVM[i + 1].AniBase.EffectOption == null
                            || selectedAnimationVM[i].AniBase.EffectOptionType != selectedAnimationVM[i + 1].AniBase.EffectOptionType
                            || selectedAnimationVM[i].AniBase.EffectOption.GetType() != selectedAnimationVM[i + 1].AniBase.EffectOption.GetType()
                            || (selectedAnimationVM[i].AniEffOptionVmList.Count > 0 && selectedAnimationVM[i + 1].AniEffOptionVmList.Count > 0
                                && selectedAnimationVM[i].AniEffOptionVmList[0].SubEffOptionVmList.Count != selectedAnimationVM[i + 1].AniEffOptionVmList[0].SubEffOptionVmList.Count))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The order of this list is the play order. ReOrderAnimation writes it into the manager,
        /// and SetSerialNumber numbers the rows from it.
        /// </summary>
        private ObservableCollection<AnimationBaseViewModel> _aniVMList;
        /// <summary>
        /// 动画对应的ViewModel列表
        /// </summary>
        public ObservableCollection<AnimationBaseViewModel> AniVMList
        {
            get { return _aniVMList; }
            set
            {
                _aniVMList = value;
                Notify("AniVMList");
            }
        }

        /// <summary>
        /// 向前移动按钮是否可用
        /// </summary>
        public bool IsMoveUpBtnEnable
        {
            // Backed by _isMoveUpBtnEnable and recomputed by CheckMoveBtnState after each move or
            // selection change.
            get { return _isMoveUpBtnEnable; }
            set
            {
                _isMoveUpBtnEnable = value;
                Notify("IsMoveUpBtnEnable");
            }
        }
        /// <summary>
        /// 向后移动按钮是否可用
        /// </summary>
        public bool IsMoveDownBtnEnable
        {
            get { return _isMoveDownBtnEnable; }
            set
            {
                _isMoveDownBtnEnable = value;
                Notify("IsMoveDownBtnEnable");
            }
        }

        /// <summary>
        /// Starts as a white solid brush. SetEffectOptionState and SelectColorCommandExecute
        /// overwrite it.
        /// </summary>
        private Brush _selectedBrush;
        /// <summary>
        /// 被选择的颜色
        /// </summary>
        public Brush SelectedBrush
        {
            get { return _selectedBrush; }
            set
            {
                _selectedBrush = value;
                Notify("SelectedBrush");
            }
        }

        /// <summary>
        /// Shown by default. SetEffectOptionState hides it, and shows the color button instead,
        /// when the selected animations use Color effects.
        /// </summary>
        private bool _isShowEffectOptionCombox;
        /// <summary>
        /// 子效果下拉框是否显示
        /// </summary>
        public bool IsShowEffectOptionCombox
        {
            get { return _isShowEffectOptionCombox; }
            set
            {
                _isShowEffectOptionCombox = value;
                Notify("IsShowEffectOptionCombox");
            }
        }

        private bool _isShowColorBtn;
        /// <summary>
        /// 颜色选择按钮是否显示
        /// </summary>
        public bool IsShowColorBtn
        {
            get { return _isShowColorBtn; }
            set
            {
                _isShowColorBtn = value;
                Notify("IsShowColorBtn");
            }
        }
        #endregion

        #region 命令定义
        /// <summary>
        /// 向前动画的命令
        /// </summary>
        public ICommand MoveForwardCommand { get; set; }
        /// <summary>
        /// 向后动作的命令
        /// </summary>
        public ICommand MoveBackCommand { get; set; }

        /// <summary>
        /// 预览所有动画的命令
        /// </summary>
        public ICommand PreviewAllCommand { get; set; }

        /// <summary>
        /// 关闭动作设置界面的命令
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// 动画控键列表选择变化的命令
        /// </summary>
        public ICommand AnimationSelectionChangedCommand { set; get; }

        /// <summary>
        /// 打开调色板命令
        /// </summary>
        public ICommand ShowColorPickerCommand { set; get; }

        /// <summary>
        /// 选择颜色命令
        /// </summary>
        public ICommand SelectColorCommand { set; get; }

        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewAnimationSetControlViewModel()
            : this(null)
        { }

        /// <summary>
        /// The one- and zero-argument forms pass a null main view model. In that case
        /// RefreshAnimationList and SetSelectedStateForControl read no page, so the row list stays
        /// empty.
        /// </summary>
        public NewAnimationSetControlViewModel(NewAnimationSetControl aniSetCtrl)
            : this(null, aniSetCtrl)
        { }

        public NewAnimationSetControlViewModel(NewAnimationControlViewModel aniCtrlVm, NewAnimationSetControl aniSetCtrl)
        {
            // Must be assigned before InitField, because InitField rebuilds the rows from this
            // view model's course page.
            _aniCtrlVm = aniCtrlVm;
            InitField();
            InitCommand();
        }

        /// <summary>
        /// 刷新动画列表（不改变列表中选中的动画）
        /// </summary>
        public void RefreshAnimationList()
        {
            // Passing null means every rebuilt row starts unselected.
            RefreshAnimationList(null);
        }

        /// <summary>
        /// 刷新动画列表（改变列表中选中的动画）
        /// </summary>
        /// <param name="selectedAnimationList"></param>
        public void RefreshAnimationList(List<AnimationBase> selectedAnimationList)
        {
            // Every call discards the old rows and builds one new row per animation, in the
            // manager's list order. A row is selected only if its AnimationBase is in the given
            // list. Renumbering runs even when there is no main view model.
            if (_aniCtrlVm != null)
            {
                _aniVMList.Clear();
                foreach (AnimationBase ani in _aniCtrlVm.Course.CurrentPage.DesingerCanvas.AniManager.AnimationList)
                {
                    AnimationBaseViewModel aniBaseVm = AnimationBaseViewModel.CreateAnimationVm(ani);
                    // The handler replaces this row when its effect button changes, so each new
                    // row must be subscribed.
                    aniBaseVm.SelectedAniButtonChangedEvent += aniBaseVm_SelectedAniButtonChangedEvent;
                    aniBaseVm.Course = _aniCtrlVm.Course;
                    // Each row gets its own delete command. The command receives the clicked
                    // Button and finds the row through its DataContext.
                    aniBaseVm.DeleteCommand = new DelegateCommand<object>(DeleteAnimationExecute);
                    if (selectedAnimationList != null)
                    {
                        if (selectedAnimationList.Contains(ani))
                        {
                            aniBaseVm.IsSelected = true;
                        }
                    }
                    _aniVMList.Add(aniBaseVm);
                }
            }
            SetSerialNumber();
        }

        /// <summary>
        /// 字段初始化
        /// </summary>
        public void InitField()
        {
            // The collections must exist before RefreshAnimationList adds rows to _aniVMList. The
            // canvas selection is copied only after that, because it looks rows up by control.
            _triggerTypeList = new ObservableCollection<TriggerType>();
            _speedTypeList = new ObservableCollection<SpeedType>();
            _effectOptionVmList = new ObservableCollection<AnimationSubEffectOptionViewModel>();
            _isLoadTriggerType = false;
            _isLoadSpeedType = false;
            _isLoadEffectOption = false;
            // Both move buttons start disabled, since no row is selected yet.
            _isMoveUpBtnEnable = false;
            _isMoveDownBtnEnable = false;
            _isShowEffectOptionCombox = true;
            _isShowColorBtn = false;
            _selectedBrush = new SolidColorBrush(Colors.White);
            _aniVMList = new ObservableCollection<AnimationBaseViewModel>();
            // Calling the parameterless overload leaves all rows unselected. The next line then
            // selects the rows whose control is selected on the canvas.
            RefreshAnimationList();
            SetSelectedStateForControl();
        }


        /// <summary>
        /// 初始化命令
        /// </summary>
        private void InitCommand()
        {
            // Each command ignores its CanExecute and runs its handler with the command parameter.
            // Several handlers expect a specific control type as that parameter.
            MoveForwardCommand = new DelegateCommand<object>(MoveForwardCommandExecute);
            MoveBackCommand = new DelegateCommand<object>(MoveBackCommandExecute);
            PreviewAllCommand = new DelegateCommand<object>(PreviewAllCommandExecute);
            CloseCommand = new DelegateCommand<object>(CloseCommandExecute);
            AnimationSelectionChangedCommand = new DelegateCommand<object>(AnimationSelectionChangedCommandExecute);
            ShowColorPickerCommand = new DelegateCommand<object>(ShowColorPickerCommandExecute);
            SelectColorCommand = new DelegateCommand<object>(SelectColorCommandExecute);
        }


        /// <summary>
        /// 向前移动动画命令的执行
        /// </summary>
        /// <param name="obj"></param>
        private void MoveForwardCommandExecute(object obj)
        {
            // The scan goes upward, so a block of selected rows moves together. For example, [A,
            // B*, C*] becomes [B, A, C*] at i=1 and then [B, C, A] at i=2. Row 0 never moves.
            for (int i = 0; i < _aniVMList.Count; i++)
            {
                if (i > 0 && _aniVMList[i].IsSelected)
                {
                    _aniVMList.Move(i, i - 1);
                }
            }
            CheckMoveBtnState();
            // The button state is recomputed on the new order, then the order is copied into the
            // manager and the rows are renumbered.
            ReOrderAnimation();
        }

        /// <summary>
        /// 向后移动动画命令的执行
        /// </summary>
        /// <param name="obj"></param>
        private void MoveBackCommandExecute(object obj)
        {
            // The scan goes downward for the same reason as moving up. For example, [A*, B*, C]
            // becomes [A, C, B] at i=1 and then [C, A, B] at i=0. The last row never moves.
            for (int i = _aniVMList.Count - 1; i > -1; i--)
            {
                if (i < _aniVMList.Count - 1 && _aniVMList[i].IsSelected)
                {
                    _aniVMList.Move(i, i + 1);
                }
            }
            CheckMoveBtnState();
            ReOrderAnimation();
        }

        /// <summary>
        /// 预览所有动画的命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void PreviewAllCommandExecute(object obj)
        {
            // The row order is synced first so the preview plays in the order shown. Any prepared
            // animation is released before it is prepared again.
            ReOrderAnimation();
            if (_aniCtrlVm != null)
            {
                _aniCtrlVm.Course.CurrentPage.DesingerCanvas.AniManager.ReleaseAnimation();
                _aniCtrlVm.Course.CurrentPage.DesingerCanvas.AniManager.PrepareAnimation(true, true);
            }
        }

        /// <summary>
        /// 关闭动作设置界面的命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void CloseCommandExecute(object obj)
        {
            // Looks up the popup named AniSetCtrlPopup on the main view model's bound control and
            // closes it.
            CustomPopup popup = _aniCtrlVm.BindingControl.FindName("AniSetCtrlPopup") as CustomPopup;
            popup.IsOpen = false;
        }

        /// <summary>
        /// 删除动画命令的执行
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteAnimationExecute(object obj)
        {
            // The parameter is the row's delete Button. Its DataContext identifies the row to
            // remove.
            Button button = obj as Button;
            if (button != null)
            {
                if (button.DataContext != null)
                {
                    AnimationBaseViewModel aniBaseVm = button.DataContext as AnimationBaseViewModel;
                    _aniVMList.Remove(aniBaseVm);
                    // Removing the row alone does not touch the manager. Rebuilding the manager
                    // list from the remaining rows is what drops the animation from playback.
                    ReOrderAnimation();
                    _aniCtrlVm.UpdateProperty();
                }
            }
        }

        /// <summary>
        /// 动作列表选择变化命令的执行
        /// </summary>
        /// <param name="obj"></param>
        private void AnimationSelectionChangedCommandExecute(object obj)
        {
            // The command parameter is the animation ListBox. The move buttons are recomputed
            // before anything else.
            CheckMoveBtnState();
            ListBox aniListBox = obj as ListBox;
            if (aniListBox.SelectedItems.Count > 0)
            {
                // The trigger and speed lists are fixed, so they are built only once per non-empty
                // selection. The effect list depends on the selected rows and is rebuilt every
                // time.
                if (TriggerTypeList.Count == 0)
                {
                    LoadTriggerTypeList();
                }
                if (SpeedTypeList.Count == 0)
                {
                    LoadSpeedTypeList();
                }
                LoadEffectOptionList();
                // These run after the lists are loaded, because they search the lists for an entry
                // that matches the selected animations.
                SelectTriggerType();
                SelectSpeedType();
                SetEffectOptionState();
            }
            else
            {
                TriggerTypeList.Clear();
                SpeedTypeList.Clear();
            }
            // The three enable flags are computed from the selection, so they need explicit change
            // notifications.
            Notify("IsEffectOptionControlEnable");
            Notify("IsTriggerTypeEnable");
            Notify("IsSpeedTypeEnable");
        }

        private void ShowColorPickerCommandExecute(object obj)
        {
            // The parameter is the color picker Popup itself.
            Popup popup = obj as Popup;
            popup.IsOpen = true;
        }

        private void SelectColorCommandExecute(object obj)
        {
            // The parameter is the popup whose Child is the ColorPicker. Its SelectedColor is
            // stored as the brush.
            Popup popup = obj as Popup;
            ColorPicker control = popup.Child as ColorPicker;
            SelectedBrush = control.SelectedColor;
            // 选出的动画如果是颜色类效果，改变动画的颜色
            AnimationBaseViewModel[] selectedAnimationVM = AniVMList.Where(t => t.IsSelected).ToList<AnimationBaseViewModel>().ToArray();
            for (int i = 0; i < selectedAnimationVM.Length; i++)
            {
                // Only selected animations with a Color effect type get the brush as their fill.
                // Other selected animations keep their fill.
                if (selectedAnimationVM[i].AniBase.EffectOptionType == AnimatioanEnum.EffectOptionType.Color)
                {
                    (selectedAnimationVM[i].AniBase as IColorAnimation).FillColor = SelectedBrush;
                }
            }
        }

        #region 私有方法定义

        /// <summary>
        /// 设置选择框中已经被选择的控件
        /// </summary>
        private void SetSelectedStateForControl()
        {
            // Without a main view model there is no canvas to read, so no row is selected.
            if (_aniCtrlVm == null)
            {
                return;
            }
            // For each selected item on the canvas, every row whose animation belongs to that item
            // is selected. A control with several animations therefore selects all of its rows.
            foreach (DesignerItem item in _aniCtrlVm.Course.CurrentPage.DesingerCanvas.Children)
            {
                if (item.IsSelected)
                {
                    _aniVMList.Where(t => t.AniBase.UiControl == item).ToList().ForEach(t =>
                        {
                            t.IsSelected = true;
                        });
                }
            }
        }

        /// <summary>
        /// 检查动画顺序按钮的状态
        /// </summary>
        private void CheckMoveBtnState()
        {
            // With any selection, both buttons are first enabled. Up is disabled if row 0 is
            // selected, and down is disabled if the last row is selected.
            if (_aniVMList.Where(t => t.IsSelected).Count() > 0)
            {
                this.IsMoveUpBtnEnable = true;
                this.IsMoveDownBtnEnable = true;
                if (_aniVMList[0].IsSelected)
                {
                    this.IsMoveUpBtnEnable = false;
                }
                if (_aniVMList[_aniVMList.Count - 1].IsSelected)
                {
                    this.IsMoveDownBtnEnable = false;
                }
                int selectedIndex = -1;

                // The selected rows must form one contiguous block. For selected indices 1 and 3,
                // the gap of 2 at i=3 disables both buttons, while indices 1 and 2 keep them.
                for (int i = 0; i < _aniVMList.Count; i++)
                {
                    if (_aniVMList[i].IsSelected)
                    {
                        if (selectedIndex > -1)
                        {
                            if ((i - selectedIndex) > 1)
                            {
                                this.IsMoveUpBtnEnable = false;
                                this.IsMoveDownBtnEnable = false;
                                return;
                            }
                        }
                        selectedIndex = i;
                    }
                }
            }
            else
            {
                this.IsMoveUpBtnEnable = false;
                this.IsMoveDownBtnEnable = false;
            }
        }

        /// <summary>
        /// 使动画列表的顺序和动作管理器动画列表顺序一致
        /// </summary>
        private void ReOrderAnimation()
        {
            // The manager's list is cleared and refilled from the rows, so the row list decides
            // both order and membership.
            if (_aniCtrlVm != null)
            {
                _aniCtrlVm.Course.CurrentPage.DesingerCanvas.AniManager.AnimationList.Clear();
                foreach (AnimationBaseViewModel aniVM in _aniVMList)
                {
                    _aniCtrlVm.Course.CurrentPage.DesingerCanvas.AniManager.AnimationList.Add(aniVM.AniBase);
                }
            }
            SetSerialNumber();
        }

        /// <summary>
        /// 加载出发方式列表
        /// </summary>
        private void LoadTriggerTypeList()
        {
            // While the flag is set, SelectedTriggerType stores a value without writing it into
            // any animation.
            _isLoadTriggerType = true;
            // The three entries map display names to the start types Click, AtSameTimeLast and
            // AfterLast.
            _triggerTypeList.Add(new TriggerType
            {
                Name = "单击鼠标",
                StartType = AnimatioanEnum.StartType.Click
            });
            _triggerTypeList.Add(new TriggerType
            {
                Name = "与上一动画同时",
                StartType = AnimatioanEnum.StartType.AtSameTimeLast
            });
            _triggerTypeList.Add(new TriggerType
            {
                Name = "上一动画之后",
                StartType = AnimatioanEnum.StartType.AfterLast
            });
            _isLoadTriggerType = false;
        }

        /// <summary>
        /// 加载速度列表
        /// </summary>
        private void LoadSpeedTypeList()
        {
            // The five Time values are seconds. SelectSpeedType matches them against
            // Duration.TotalSeconds, so a duration that is not in this list selects nothing.
            _isLoadSpeedType = true;
            _speedTypeList.Add(new SpeedType
            {
                Name = "非常快",
                Time = 0.5
            });
            _speedTypeList.Add(new SpeedType
            {
                Name = "快速",
                Time = 1
            });
            _speedTypeList.Add(new SpeedType
            {
                Name = "中速",
                Time = 2
            });
            _speedTypeList.Add(new SpeedType
            {
                Name = "慢速",
                Time = 3
            });
            _speedTypeList.Add(new SpeedType
            {
                Name = "非常慢",
                Time = 5
            });
            _isLoadSpeedType = false;
        }

        /// <summary>
        /// 加载动画子效果列表
        /// </summary>
        private void LoadEffectOptionList()
        {
            // With one selected row that has option entries, the list shown is that row's first
            // entry's SubEffOptionVmList.
            _isLoadEffectOption = true;
            List<AnimationBaseViewModel> selectedAnimationVm = AniVMList.Where(t => t.IsSelected).ToList();
            if (selectedAnimationVm.Count == 1 && selectedAnimationVm[0].AniEffOptionVmList.Count > 0)
            {
                EffectOptionVmList = selectedAnimationVm[0].AniEffOptionVmList[0].SubEffOptionVmList;
            }
            else if (selectedAnimationVm.Count > 1)
            {
                // Adjacent pairs are compared only when both have an effect option. A differing
                // runtime option type, or a differing sub-option count, marks the selection as not
                // sharing options.
                bool isSame = true;
                for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                {
                    if (selectedAnimationVm[i].AniBase.EffectOption != null && selectedAnimationVm[i + 1].AniBase.EffectOption != null)
                    {
                        if (selectedAnimationVm[i].AniBase.EffectOption.GetType() != selectedAnimationVm[i + 1].AniBase.EffectOption.GetType())
                        {
                            isSame = false;
                        }
                        // 动作效果满足，但是数量不满足
                        else if (selectedAnimationVm[i].AniEffOptionVmList.Count > 0 && selectedAnimationVm[i + 1].AniEffOptionVmList.Count > 0
                                && selectedAnimationVm[i].AniEffOptionVmList[0].SubEffOptionVmList.Count != selectedAnimationVm[i + 1].AniEffOptionVmList[0].SubEffOptionVmList.Count)
                        {
                            isSame = false;
                        }
                    }
                }
                // A shared selection shows the first row's sub-options, or an empty list if that
                // row has none. A mixed selection shows an empty list.
                if (isSame)
                {
                    if (selectedAnimationVm[0].AniEffOptionVmList.Count > 0)
                    {
                        EffectOptionVmList = selectedAnimationVm[0].AniEffOptionVmList[0].SubEffOptionVmList;
                    }
                    else
                    {
                        EffectOptionVmList = new ObservableCollection<AnimationSubEffectOptionViewModel>();
                    }
                }
                else
                {
                    EffectOptionVmList = new ObservableCollection<AnimationSubEffectOptionViewModel>();
                }
            }
            else
            {
                EffectOptionVmList = new ObservableCollection<AnimationSubEffectOptionViewModel>();
            }
            _isLoadEffectOption = false;
        }

        /// <summary>
        /// 选择触发方式
        /// </summary>
        private void SelectTriggerType()
        {
            // If any adjacent pair of selected animations has different start types, the index
            // becomes -1 and SelectedTriggerType is left unchanged.
            List<AnimationBaseViewModel> selectedAnimationVm = AniVMList.Where(t => t.IsSelected).ToList();
            if (selectedAnimationVm.Count > 1)
            {
                for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                {
                    if (selectedAnimationVm[i].AniBase.AnimationStartType != selectedAnimationVm[i + 1].AniBase.AnimationStartType)
                    {
                        SelectedTriggerTypeIndex = -1;
                        return;
                    }
                }
            }
            if (selectedAnimationVm.Count > 0)
            {
                foreach (TriggerType type in TriggerTypeList)
                {
                    // The first entry matching the shared start type is assigned through the
                    // setter. Since no load is in progress, it writes the same value back into the
                    // selected animations and renumbers them.
                    if (type.StartType == selectedAnimationVm[0].AniBase.AnimationStartType)
                    {
                        SelectedTriggerType = type;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 选择动画速度
        /// </summary>
        private void SelectSpeedType()
        {
            List<AnimationBaseViewModel> selectedAnimationVm = AniVMList.Where(t => t.IsSelected).ToList();
            if (selectedAnimationVm.Count > 1)
            {
                for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                {
                    // Durations are compared exactly. A single difference sets the index to -1 and
                    // leaves SelectedSpeedType unchanged.
                    if (selectedAnimationVm[i].AniBase.Duration != selectedAnimationVm[i + 1].AniBase.Duration)
                    {
                        SelectedSpeedTypeIndex = -1;
                        return;
                    }
                }
            }
            if (selectedAnimationVm.Count > 0)
            {
                foreach (SpeedType speed in SpeedTypeList)
                {
                    // TotalSeconds is compared with each entry's Time. For example, a duration of
                    // 2 seconds matches the entry with Time 2. The setter then reapplies that
                    // duration to the selected animations and their children.
                    if (speed.Time == selectedAnimationVm[0].AniBase.Duration.TotalSeconds)
                    {
                        SelectedSpeedType = speed;
                    }
                }

            }
        }

        /// <summary>
        /// 设置动画序号
        /// </summary>
        private void SetSerialNumber()
        {
            // Rows with AtSameTimeLast share the number of the row before them and show none. For
            // start types Click, AtSameTimeLast, AfterLast, AtSameTimeLast, the numbers are 1,
            // null, 2, null. The first row always gets 1, because currIndex is still 0.
            int currIndex = 0;
            foreach (AnimationBaseViewModel aniVm in _aniVMList)
            {
                if (currIndex > 0 && aniVm.AniBase.AnimationStartType == AnimatioanEnum.StartType.AtSameTimeLast)
                {
                    aniVm.SerialNumber = null;
                }
                else
                {
                    currIndex++;
                    aniVm.SerialNumber = currIndex;
                }
            }
        }

        /// <summary>
        /// 设置动画效果状态
        /// </summary>
        private void SetEffectOptionState()
        {
            // Decides whether the color button or the sub-effect combo is shown, and which value
            // it displays. Effect types other than Color and Common leave the visibility flags
            // unchanged.
            List<AnimationBaseViewModel> selectedAnimationVm = AniVMList.Where(t => t.IsSelected).ToList();
            if (selectedAnimationVm.Count > 1)
            {
                for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                {
                    // If the selected rows mix effect types, the combo is shown and the color
                    // button is hidden.
                    if (selectedAnimationVm[i].AniBase.EffectOptionType != selectedAnimationVm[i + 1].AniBase.EffectOptionType)
                    {
                        IsShowEffectOptionCombox = true;
                        IsShowColorBtn = false;
                        return;
                    }
                }
                // If all selected rows use Color, the color button replaces the combo. When two
                // adjacent solid brushes differ in color, the button shows white. Otherwise it
                // shows the first row's fill.
                if (selectedAnimationVm[0].AniBase.EffectOptionType == AnimatioanEnum.EffectOptionType.Color)
                {
                    IsShowEffectOptionCombox = false;
                    IsShowColorBtn = true;
                    for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                    {
                        if ((selectedAnimationVm[i].AniBase as IColorAnimation).FillColor is SolidColorBrush
                            && (selectedAnimationVm[i + 1].AniBase as IColorAnimation).FillColor is SolidColorBrush)
                        {
                            if (((selectedAnimationVm[i].AniBase as IColorAnimation).FillColor as SolidColorBrush).Color
                                != ((selectedAnimationVm[i + 1].AniBase as IColorAnimation).FillColor as SolidColorBrush).Color)
                            {
                                SelectedBrush = new SolidColorBrush(Colors.White);
                                return;
                            }
                        }
                        else
                        {
                            SelectedBrush = new SolidColorBrush(Colors.White);
                        }
                    }
                    SelectedBrush = (selectedAnimationVm[0].AniBase as IColorAnimation).FillColor;
                    return;
                }
                else if (selectedAnimationVm[0].AniBase.EffectOptionType == AnimatioanEnum.EffectOptionType.Common)
                {
                    IsShowEffectOptionCombox = true;
                    IsShowColorBtn = false;
                    // isTypeSame uses the same pairwise test as LoadEffectOptionList. isIndexSame
                    // then compares each option's GetEnumValue, so a shared sub-effect is shown
                    // only if every option is set to the same value.
                    bool isTypeSame = true;
                    bool isIndexSame = true;
                    for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                    {
                        if (selectedAnimationVm[i].AniBase.EffectOption != null && selectedAnimationVm[i + 1].AniBase.EffectOption != null)
                        {
                            if (selectedAnimationVm[i].AniBase.EffectOption.GetType() != selectedAnimationVm[i + 1].AniBase.EffectOption.GetType())
                            {
                                isTypeSame = false;
                            }
                            // 动作效果满足，但是数量不满足
                            else if (selectedAnimationVm[i].AniEffOptionVmList.Count > 0 && selectedAnimationVm[i + 1].AniEffOptionVmList.Count > 0
                                && selectedAnimationVm[i].AniEffOptionVmList[0].SubEffOptionVmList.Count != selectedAnimationVm[i + 1].AniEffOptionVmList[0].SubEffOptionVmList.Count)
                            {
                                isTypeSame = false;
                            }
                        }
                    }
                    if (isTypeSame)
                    {
                        for (int i = 0; i < selectedAnimationVm.Count - 1; i++)
                        {
                            if (selectedAnimationVm[i].AniBase.EffectOption != null && selectedAnimationVm[i + 1].AniBase.EffectOption != null)
                            {
                                if (selectedAnimationVm[i].AniBase.EffectOption.GetEnumValue() != selectedAnimationVm[i + 1].AniBase.EffectOption.GetEnumValue())
                                {
                                    isIndexSame = false;
                                }
                            }
                            else
                            {
                                SelectedEffectOptionIndex = -1;
                            }
                        }
                        if (isIndexSame)
                        {
                            // All options agree, so the first row's selected sub-option index
                            // stands for the whole selection.
                            SelectedEffectOptionIndex = selectedAnimationVm[0].SelectedSubEffectOptionIndex;
                        }
                        else
                        {
                            SelectedEffectOptionIndex = -1;
                        }
                    }
                    else
                    {
                        SelectedEffectOptionIndex = -1;
                    }
                }
            }
            // 单个控件的情况
            else if (selectedAnimationVm.Count > 0)
            {
                // With one selected row, that row's own fill or sub-option index is shown
                // directly.
                if (selectedAnimationVm[0].AniBase.EffectOptionType == AnimatioanEnum.EffectOptionType.Color)
                {
                    IsShowEffectOptionCombox = false;
                    IsShowColorBtn = true;
                    SelectedBrush = (selectedAnimationVm[0].AniBase as IColorAnimation).FillColor;
                }
                else if (selectedAnimationVm[0].AniBase.EffectOptionType == AnimatioanEnum.EffectOptionType.Common)
                {
                    IsShowEffectOptionCombox = true;
                    IsShowColorBtn = false;
                    SelectedEffectOptionIndex = selectedAnimationVm[0].SelectedSubEffectOptionIndex;
                }
            }
        }
        #endregion

        #region 私有字段定义
        /// <summary>
        /// 动画集合控件的ViewModel对应的主控件ViewModel
        /// </summary>
        private NewAnimationControlViewModel _aniCtrlVm;

        /// <summary>
        /// Each flag is true only inside its Load method. While set, the matching Selected* setter
        /// does not push its value into the animations.
        /// </summary>
        private bool _isLoadTriggerType;
        private bool _isLoadSpeedType;
        private bool _isLoadEffectOption;

        private bool _isMoveUpBtnEnable;

        private bool _isMoveDownBtnEnable;
        #endregion

        #region 属性定义
        /// <summary>
        /// 触发方式
        /// </summary>
        public struct TriggerType
        {
            /// <summary>
            /// The display name, paired with the start type that SelectedTriggerType writes into
            /// animations.
            /// </summary>
            public string Name { set; get; }
            public AnimatioanEnum.StartType StartType { set; get; }
        }

        /// <summary>
        /// 速度
        /// </summary>
        public struct SpeedType
        {
            public string Name { set; get; }
            /// <summary>
            /// In seconds. SelectedSpeedType converts it to a TimeSpan through ticks.
            /// </summary>
            public double Time { set; get; }
        }
        #endregion

        #region 消息事件
        /// <summary>
        /// Raised by a row when a different animation is chosen for it; e.AniBase is the
        /// replacement animation. A new row is built for it and put at the old row's position, the
        /// manager is synced, an undo entry is recorded, properties are refreshed and the new row
        /// is selected.
        /// </summary>
        void aniBaseVm_SelectedAniButtonChangedEvent(object sender, AnimationBaseViewModel.SelectedAniButtonChangedEventArgs e)
        {
            List<ChangeRepresentationObject> changeRepresenList = new List<ChangeRepresentationObject>();
            AnimationBaseViewModel oldVm = sender as AnimationBaseViewModel;
            // The replaced row is unsubscribed so it can no longer trigger this handler.
            oldVm.SelectedAniButtonChangedEvent -= aniBaseVm_SelectedAniButtonChangedEvent;
            AnimationBaseViewModel newVm = AnimationBaseViewModel.CreateAnimationVm(e.AniBase);
            newVm.SelectedAniButtonChangedEvent += aniBaseVm_SelectedAniButtonChangedEvent;
            newVm.Course = _aniCtrlVm.Course;
            newVm.DeleteCommand = new DelegateCommand<object>(DeleteAnimationExecute);
            // The index is read before replacement. The same index is later passed to the undo
            // entry so that undo can restore the old animation there.
            int index = _aniVMList.IndexOf(oldVm);
            _aniVMList[index] = newVm;
            ReOrderAnimation();

            // The undo entry pairs the old and new animation of the same control. It is added only
            // if PushInUndoForAnimation returns one.
            ChangeRepresentationObject changeOjbect =
                            _aniCtrlVm.Course.CurrentPage.DesingerCanvas.UndoRedo.PushInUndoForAnimation(oldVm.AniBase.UiControl as DesignerItem, oldVm.AniBase, newVm.AniBase, false, index);
            if (changeOjbect != null)
            {
                changeRepresenList.Add(changeOjbect);
            }
            if (changeRepresenList.Count > 0)
            {
                _aniCtrlVm.Course.CurrentPage.DesingerCanvas.UndoRedo.InsertObjectforUndoRedo(changeRepresenList);
            }

            DesignerItem item = newVm.AniBase.UiControl as DesignerItem;
            if (item != null)
            {
                // Top-level groups (ParentID is Guid.Empty) and items with a RootItem refresh with
                // the flag set to true. All other items, and controls that are not DesignerItems,
                // use false.
                if ((item.IsGroup && item.ParentID == Guid.Empty) || item.RootItem != null)
                {
                    _aniCtrlVm.UpdateProperty(true);
                }
                else
                {
                    _aniCtrlVm.UpdateProperty(false);
                }
            }
            else
            {
                _aniCtrlVm.UpdateProperty(false);
            }
            // The row is read through the index again and marked selected after the property
            // refresh.
            _aniVMList[index].IsSelected = true;
        }
        #endregion
    }
}
