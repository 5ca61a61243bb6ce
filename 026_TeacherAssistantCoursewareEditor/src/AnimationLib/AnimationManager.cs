/*
 * Turns a page's animation list into a timeline of series and plays it step by step, alongside an
 * optional page entry or exit animation. PrepareAnimation gives each selected animation a start
 * and end time in milliseconds and groups the animations into SeriesAnimations: a click-start
 * animation opens a new series and the others join the last one. BeginAnimation finishes any
 * playing series and starts the next. The shared _curTime acts as a playhead: the next and
 * previous series are found by comparing their times with it, and the end-of-animation handler
 * moves it forward and starts later members of the current series. StopAnimation must run before a
 * fresh PrepareAnimation, because preparing only appends series and adds to _totalTime.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using System.Linq;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib
{
    /// <summary>
    /// 动画控制类，管理所有的动画，预览、停止、删除
    /// </summary>
    public class AnimationManager
    {
        #region 变量定义

        /// <summary>
        /// 保存动画列表
        /// </summary>
        private List<AnimationBase> _animationList;

        /// <summary>
        /// all animations
        /// </summary>
        public List<AnimationBase> AnimationList
        {
            get { return _animationList; }
        }

        /// <summary>
        /// 之前动画记录（后撤动画方案）
        /// </summary>
        private List<AnimationBase> _oldAnimationList;

        public List<AnimationBase> OldAnimationList
        {
            get { return _oldAnimationList; }
        }

        /// <summary>
        /// 页面进入或退出动画
        /// </summary>
        private AnimationBase _pageAnimation;

        /// <summary>
        /// Played apart from the series; while it is active, BeginPreAnimation returns at once and
        /// NextAnimation does not advance.
        /// </summary>
        public AnimationBase PageAnimation
        {
            get { return _pageAnimation; }
            set { _pageAnimation = value; }
        }

        /// <summary>
        /// 保存串行动画
        /// </summary>
        private List<SeriesAnimations> _serAnimationsList;

        /// <summary>
        /// 目前已经运行到的时间，动画总时间
        /// </summary>
        private double _curTime, _totalTime;

        /// <summary>
        /// 依附的控件，如按钮
        /// </summary>
        private FrameworkElement _dependencedControl;

        public FrameworkElement DependencedControl
        {
            get { return _dependencedControl; }
            set
            {
                _dependencedControl = value;
                // The parent is captured only when the control already sits in a tree; a control
                // passed to PreparePageAnimation replaces it.
                if (_dependencedControl != null && _dependencedControl.Parent != null)
                {
                    _parentControl = _dependencedControl.Parent as FrameworkElement;

                }
            }
        }

        /// <summary>
        /// 获取当前动画的父容器
        /// </summary>
        private FrameworkElement _parentControl;

        /// <summary>
        /// 判断是否所有动画（所有充要条件）
        /// </summary>
        public Boolean IsAllAnimationCompleted
        {
            get
            {
                bool isPageAnimEnd = false;//页面动画完成
                bool isItemAnimEnd = false;//对象动画完成

                // The page animation counts as finished when there is none or it is no longer
                // active; only then does the item state decide the result.
                if (PageAnimation != null)
                {
                    isPageAnimEnd = !PageAnimation.IsActive;
                }
                else
                {
                    isPageAnimEnd = true;
                }

                // Item animations are done when no series is current and none starts at or after
                // the playhead.
                isItemAnimEnd = (_curSerAnimations == null && GetNextSerAnimations() == null);

                if (isPageAnimEnd)
                {
                    return isItemAnimEnd;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 判断是否还有动画
        /// </summary>
        public Boolean IsHasItemAnimationActive
        {
            get
            {
                // Reflects only whether a series is set as current; the series is cleared when it
                // ends, when BeginAnimation completes it, when it is stepped back from, or when
                // the timeline is stopped.
                if (_curSerAnimations == null)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// 当前正在运行的串行动画
        /// </summary>
        private SeriesAnimations _curSerAnimations;

        /// <summary>
        /// 对象锁
        /// </summary>
        private object _lockObject;

        /// <summary>
        /// 设置完初始状态的控件列表,一个对象只设置一次，否者会覆盖其他动作产生的状态
        /// </summary>
        private List<DependencyObject> _controlList;

        /// <summary>
        /// 是否在动画播放结束后退出预览，修改配置：设置
        /// </summary>
        private Boolean _isQuitPreViewAfterEnd;

        #region 播放控制

        /// <summary>
        /// 是否允许鼠标点击控件播放下一动画
        /// </summary>
        private Boolean _isEnableMouseClick;
        public Boolean IsEnableMouseClick
        {
            get { return _isEnableMouseClick; }
            set { _isEnableMouseClick = value; }
        }

        /// <summary>
        /// 是否开始页面进入自定义或退出自定义延时控制
        /// </summary>
        private Boolean _isEnablePageDelay;

        public Boolean IsEnablePageDelay
        {
            get { return _isEnablePageDelay; }
            set { _isEnablePageDelay = value; }
        }

        /// <summary>
        /// 页面进入或退出自定义动画延时
        /// </summary>
        private double _pageDelay;

        public double PageDelay
        {
            get { return _pageDelay; }
            set { _pageDelay = value; }
        }

        /// <summary>
        ///获取动画总时间
        /// </summary>
        public double TotalTime
        {
            // Sum of durations and delays in milliseconds built by PrepareAnimation; StopAnimation
            // sets it back to 0.
            get { return _totalTime; }
        }

        /// <summary>
        /// Raised when the page animation ends on its own or is cut short by EndPageAnimation.
        /// </summary>
        public event EventHandler<EventArgs> PageAnimationEndEvent;

        /// <summary>
        /// Raised from the end handler once no series is current and none remains at or after the
        /// playhead.
        /// </summary>
        public event EventHandler<EventArgs> AllAnimationEndEvent;

        /// <summary>
        /// 是否翻页，预览时左右按钮的判断
        /// </summary>
        private bool _isTurnPage;

        public bool IsTurnPage
        {
            get { return _isTurnPage; }
            set { _isTurnPage = value; }
        }

        /// <summary>
        /// NextAnimation consumes a false value by skipping one advance and then setting it back to
        /// true.
        /// </summary>
        public bool CanPlay = true;
        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public AnimationManager()
        {
            InitField();
        }

        /// <summary>
        /// 设置动画依附的控件及父控件
        /// </summary>
        /// <param name="dependencedControl"></param>
        public AnimationManager(FrameworkElement dependencedControl)
            : this()
        {
            DependencedControl = dependencedControl;
        }

        #endregion

        #region 初始化字段

        /// <summary>
        /// 初始化字段
        /// </summary>
        private void InitField()
        {
            // The collections are created here and not replaced afterwards; StopAnimation only
            // empties them.
            _animationList = new List<AnimationBase>();
            _serAnimationsList = new List<SeriesAnimations>();
            _lockObject = new object();
            _controlList = new List<DependencyObject>();
            _isQuitPreViewAfterEnd = false;
            _isEnableMouseClick = true;
            _isEnablePageDelay = false;
            _pageDelay = 1.0;
            _oldAnimationList = new List<AnimationBase>();
            _isTurnPage = false;
        }

        #endregion

        #region 动画准备并播放

        /// <summary>
        /// 动画准备并开始
        /// </summary>
        /// <param name="isQuitPreview">预览结束是否终止预览</param>
        /// <param name="isContinuousPlay">动画播放完毕后是否自动播放下一动画</param>
        public void PrepareAnimation(Boolean isQuitPreview, Boolean isContinuousPlay)
        {
            // Null lists mean every animation and every control.
            PrepareAnimation(null, null, isQuitPreview, isContinuousPlay);

        }

        /// <summary>
        /// 动画准备并开始
        /// </summary>
        /// <param name="selectedCtrlList">选中的控件</param>
        /// <param name="isQuitPreview">预览结束是否终止预览</param>
        /// <param name="isContinuousPlay">动画播放完毕后是否自动播放下一动画</param>
        public void PrepareAnimation(List<System.Windows.FrameworkElement> selectedCtrlList, Boolean isQuitPreview, Boolean isContinuousPlay)
        {
            PrepareAnimation(null, selectedCtrlList, isQuitPreview, isContinuousPlay);
        }

        /// <summary>
        /// 动画准备并开始
        /// </summary>
        /// <param name="selectedAniList">选中的动画</param>
        /// <param name="selectedCtrlList">选中的控件</param>
        /// <param name="isQuitPreview">预览结束是否终止预览</param>
        /// <param name="isContinuousPlay">动画播放完毕后是否自动播放下一动画</param>
        public void PrepareAnimation(List<AnimationBase> selectedAniList, List<System.Windows.FrameworkElement> selectedCtrlList, Boolean isQuitPreview, Boolean isContinuousPlay)
        {
            try
            {
                // Kept for the end handler, which releases all animations after the last series
                // when this is true.
                _isQuitPreViewAfterEnd = isQuitPreview;
                for (int i = 0; i < _animationList.Count; i++)
                {
                    // A null animation list selects all animations; a null or empty control list
                    // places no limit on controls.
                    if (selectedAniList == null || selectedAniList.Contains(_animationList[i]))
                    {
                        if (selectedCtrlList == null || selectedCtrlList.Count <= 0 || selectedCtrlList.Contains(_animationList[i].UiControl))
                        {
                            _animationList[i].PrepareAnimation(_dependencedControl);

                            #region 准备串行动画

                            //查找动画开始方式为“与上动画同时进行”的动画
                            if (_animationList[i].AnimationStartType == AnimatioanEnum.StartType.Click && !isContinuousPlay)//操作方式为按鼠标点击时才启动串行列
                            {
                                //串行列1
                                var serAni = new SeriesAnimations();
                                // In step mode a click-start animation opens its own series after
                                // everything so far: with _totalTime at 1000 ms, a 500 ms duration
                                // and a 200 ms delay, it runs from 1000 to 1700.
                                serAni.AnimationList.Add(_animationList[i]);
                                _serAnimationsList.Add(serAni);
                                _animationList[i].StartTime = _totalTime;
                                _totalTime += _animationList[i].Duration.TotalMilliseconds + _animationList[i].Delay.TotalMilliseconds;
                                _animationList[i].EndTime = _totalTime;
                            }
                            else
                            {
                                //第一个动画串行列直接建立
                                if (_serAnimationsList.Count == 0)
                                {
                                    // The very first animation creates a series even if it is not
                                    // click-start; later ones join the newest series.
                                    var serAni = new SeriesAnimations();
                                    serAni.AnimationList.Add(_animationList[i]);
                                    _serAnimationsList.Add(serAni);
                                }
                                else
                                {
                                    _serAnimationsList[_serAnimationsList.Count - 1].AnimationList.Add(_animationList[i]);
                                }

                                if (_animationList[i].AnimationStartType == AnimatioanEnum.StartType.AtSameTimeLast)
                                {
                                    // A same-time animation shares the start time of the item
                                    // added just before it to the same series. The total grows
                                    // only when this one ends after the current total. For example,
                                    // a group ending at 500 ms and this one of 800 ms add 300 ms.
                                    if (_serAnimationsList.Count > 0 && _serAnimationsList[_serAnimationsList.Count - 1].AnimationList.Count > 1)
                                    {
                                        var curSerList = _serAnimationsList[_serAnimationsList.Count - 1].AnimationList;
                                        AnimationBase preAni = curSerList[curSerList.Count - 2];
                                        if (preAni.StartTime + _animationList[i].Duration.TotalMilliseconds + _animationList[i].Delay.TotalMilliseconds > _totalTime)
                                        {
                                            _animationList[i].StartTime = preAni.StartTime;
                                            _totalTime = _animationList[i].StartTime + _animationList[i].Duration.TotalMilliseconds + _animationList[i].Delay.TotalMilliseconds;
                                            _animationList[i].EndTime = _totalTime;
                                        }
                                        else//动画时间设置为相同的时间
                                        {
                                            _animationList[i].StartTime = preAni.StartTime;
                                            _animationList[i].EndTime = _animationList[i].StartTime + (_animationList[i].Duration.TotalMilliseconds + _animationList[i].Delay.TotalMilliseconds);
                                        }
                                    }
                                    else
                                    {
                                        // With no earlier member in this series to share a start
                                        // with, it runs after the current total, as AfterLast
                                        // does.
                                        _animationList[i].StartTime = _totalTime;
                                        _totalTime += _animationList[i].Duration.TotalMilliseconds + _animationList[i].Delay.TotalMilliseconds;
                                        _animationList[i].EndTime = _totalTime;
                                    }

                                }
                                else if (_animationList[i].AnimationStartType == AnimatioanEnum.StartType.AfterLast || (_animationList[i].AnimationStartType == AnimatioanEnum.StartType.Click && isContinuousPlay))
                                {
                                    // AfterLast, and click-start in continuous mode, queue after
                                    // the current total in the same series, so a continuous run on
                                    // a fresh timeline forms a single series.
                                    _animationList[i].StartTime = _totalTime;
                                    _totalTime += _animationList[i].Duration.TotalMilliseconds + _animationList[i].Delay.TotalMilliseconds;
                                    _animationList[i].EndTime = _totalTime;
                                }
                            }

                            #endregion

                            // Removing before adding keeps one subscription per animation when it
                            // is prepared again.
                            _animationList[i].AnimationStartEvent -= new EventHandler<EventArgs>(AnimationManager_AnimationStartEvent);
                            _animationList[i].AnimationStartEvent += new EventHandler<EventArgs>(AnimationManager_AnimationStartEvent);
                            _animationList[i].AnimationEndEvent -= new EventHandler<EventArgs>(AnimationManager_AnimationEndEvent);
                            _animationList[i].AnimationEndEvent += new EventHandler<EventArgs>(AnimationManager_AnimationEndEvent);
                        }
                    }
                }

                // Initial states are applied only after all timings are set, using the same two
                // filters.
                SetInitialState(selectedAniList, selectedCtrlList);

                for (int i = 0; i < _serAnimationsList.Count; i++)
                {
                    // Runs once every member has its times, since series are compared by their
                    // StartTime and EndTime from here on.
                    _serAnimationsList[i].SetTime();
                }

                //启动动画播放
                if (_serAnimationsList != null && _serAnimationsList.Count > 0)
                {
                    // Playback starts at once unless the first animation waits for a click in step
                    // mode; in that case BeginAnimation is left to a later call such as
                    // NextAnimation.
                    if (_serAnimationsList[0].AnimationList[0].AnimationStartType != AnimatioanEnum.StartType.Click || isContinuousPlay)
                    {
                        BeginAnimation();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged, not rethrown; series built before the failure stay in the
                // list.
                Log.Error("PrepareAnimation 准备动画错误" + e.Message);
            }
        }

        /// <summary>
        /// 准备动画时设置控件初始状态
        /// </summary>
        public void SetInitialState(List<AnimationBase> selectedAniList, List<System.Windows.FrameworkElement> selectedCtrlList)
        {
            try
            {
                //准备串行动画完后，设置各动画动画控件的初状态（如果控件已经动画运行过，可以不在重复设置）
                for (int i = 0; i < _animationList.Count; i++)
                {
                    if (selectedAniList == null || selectedAniList.Contains(_animationList[i]))
                    {
                        if (selectedCtrlList == null || selectedCtrlList.Count <= 0 || selectedCtrlList.Contains(_animationList[i].UiControl))
                        {
                            // StopAnimation and BeginPreAnimation empty _controlList, which is
                            // what lets a rewind apply the initial states again.
                            if (!_controlList.Contains(_animationList[i].UiControl))
                            {
                                _animationList[i].SetInitialState(_dependencedControl);
                                _controlList.Add(_animationList[i].UiControl);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("SetInitialState 设置控件初始状态错误" + e.Message);
            }
        }
        #endregion

        #region 动画播放控制

        /// <summary>
        /// 播放动画
        /// </summary>
        public void BeginAnimation()
        {
            try
            {
                // A call while a series is still playing first completes that series before moving
                // on.
                if (_curSerAnimations != null)
                {
                    // The lock covers only this completion step.
                    lock (_lockObject)
                    {
                        //根据动画时长排列，先结束的先停止，防止动画交叉			
                        var animationList = _curSerAnimations.AnimationList.OrderBy(t => t.EndTime).ToList();
                        // Members are handled in EndTime order: any not yet begun is started and
                        // every active one jumps to its final state, so the playhead ends at the
                        // latest EndTime.
                        for (int i = 0; i < animationList.Count; i++)
                        {
                            AnimationBase ani = animationList[i];
                            if (!ani.IsActive)
                            {
                                ani.BeginStoryboard();
                            }
                            if (ani.IsActive)
                            {
                                ani.SkipToFill();
                            }
                            _curTime = ani.EndTime;
                        }

                        // Series ending at or before the new playhead have their storyboards
                        // stopped, and the current series is cleared.
                        StopAnimationInOrder(_curTime);
                        this._curSerAnimations = null;
                    }
                }

                // The next series is the first in the list with StartTime at or after the
                // playhead.
                _curSerAnimations = GetNextSerAnimations();
                //运行当前串行列
                if (_curSerAnimations != null)
                {
                    for (int i = 0; i < _curSerAnimations.AnimationList.Count; i++)
                    {
                        AnimationBase ani = _curSerAnimations.AnimationList[i];
                        // Only members starting exactly at the playhead begin now; later ones are
                        // started by the end handler as earlier members finish.
                        if (ani.StartTime == _curTime && !ani.IsActive)
                        {
                            ani.BeginStoryboard();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("BeginAnimation 播放动画错误" + e.Message);
            }
        }

        /// <summary>
        /// 回到上一个串行动画
        /// </summary>
        public void BeginPreAnimation()
        {
            // Stepping back is ignored while the page animation runs.
            if (PageAnimation != null && PageAnimation.IsActive)
            {
                return;
            }

            if (_curSerAnimations == null)
            {
                //后面的串行动画已经开启，则停止前面的动画
                if (GetPreSerAnimations() == null)
                {
                    //开启页面退出动画（目前只属于预览状态中）
                    if (PageAnimation != null)
                    {
                        PageAnimation.BeginStoryboard();
                    }
                }
                else
                {
                    //开启下一个部分动画  
                    SeriesAnimations previewSerAnimation = GetPreSerAnimations();
                    // The playhead moves to that series' start (for example from 1700 back to
                    // 1000), all selected controls get their initial state again, and series
                    // ending by then are stopped.
                    _curTime = previewSerAnimation.StartTime;
                    _controlList.Clear();
                    SetInitialState(null, null);
                    StopAnimationInOrder(_curTime);
                }
            }
            else
            {
                //终止当前串行列状态
                foreach (AnimationBase ani in _curSerAnimations.AnimationList)
                {
                    // A series still playing is stopped and the playhead goes back to its start,
                    // so the next BeginAnimation finds it again and replays it.
                    ani.StopStoryboard();
                }
                //动画当前时间回到前一个动画，使动画可以运行
                _curTime = _curSerAnimations.StartTime;
                _curSerAnimations = null;
                _controlList.Clear();
                SetInitialState(null, null);
                StopAnimationInOrder(_curTime);
            }
        }

        /// <summary>
        /// 动画结束时间小于某个时间的按次序停止动画
        /// </summary>
        /// <param name="endTime"></param>
        public void StopAnimationInOrder(double endTime)
        {
            foreach (var item in _serAnimationsList)
            {
                // Every series whose EndTime is at or before the given time is stopped member by
                // member in EndTime order; the playhead is then set to that time even if nothing
                // matched.
                if (item.EndTime <= endTime)
                {
                    //根据动画时长排列，先结束的先停止，防止动画交叉			
                    var animationList = item.AnimationList.OrderBy(t => t.EndTime).ToList();
                    for (int i = 0; i < animationList.Count; i++)
                    {
                        AnimationBase ani = animationList[i];
                        ani.StopStoryboard();
                    }
                }
            }
            _curTime = endTime;
        }

        /// <summary>
        /// 当前串行动画为空
        /// </summary>
        public void SetCurSerAnimationsNull()
        {
            _curSerAnimations = null;
        }

        /// <summary>
        /// 停止已经开始的动画
        /// </summary>
        public void StopAnimation()
        {
            try
            {
                // Stops every animation, not only the selected ones, and empties the series and
                // times, so PrepareAnimation has to run again before anything can play.
                for (int i = 0; i < _animationList.Count; i++)
                {
                    _animationList[i].StopStoryboard();
                }
                _controlList.Clear();
                _serAnimationsList.Clear();
                _curSerAnimations = null;
                _totalTime = 0;
                _curTime = 0;
            }
            catch (Exception e)
            {
                Log.Error("StopAnimation 停止动画错误" + e.Message);
            }
        }

        /// <summary>
        /// 释放开始的动画控件，清空动画
        /// </summary>
        public void ReleaseAnimation()
        {
            try
            {
                //通过删除所有动画释放内存
                StopAnimation();
                for (int i = 0; i < _animationList.Count; i++)
                {
                    // After stopping, each storyboard is removed as well; the animation list
                    // itself is kept.
                    _animationList[i].RemoveStoryboard();
                }
            }
            catch (Exception e)
            {
                Log.Error("ReleaseAnimation 释放动画资源错误" + e.Message);
            }
        }

        #endregion

        #region 页面动画控制

        /// <summary>
        /// 播放页面动画
        /// </summary>
        public void PreparePageAnimation()
        {
            PreparePageAnimation(null);
        }

        /// <summary>
        /// 播放页面动画
        /// </summary>
        /// <param name="parentCtrl">基于的控件</param>
        public void PreparePageAnimation(FrameworkElement parentCtrl)
        {
            try
            {
                // A given control replaces the parent taken from DependencedControl; with null,
                // the earlier parent is used.
                if (parentCtrl != null)
                {
                    _parentControl = parentCtrl;
                }
                if (_pageAnimation != null)
                {
                    _pageAnimation.PrepareAnimation(_parentControl);
                    // Removing before adding keeps a single end handler when the page animation is
                    // prepared repeatedly.
                    _pageAnimation.AnimationEndEvent -= new EventHandler<EventArgs>(_pageAnimation_AnimationEndEvent);
                    _pageAnimation.AnimationEndEvent += new EventHandler<EventArgs>(_pageAnimation_AnimationEndEvent);
                    _pageAnimation.SetInitialState(_parentControl);
                    // Unlike the item series, the page animation starts straight away.
                    _pageAnimation.BeginStoryboard();
                }
            }
            catch (Exception e)
            {
                Log.Error("PreparePageAnimation 准备页面动画错误" + e.Message);
            }
        }

        /// <summary>
        /// 释放页面动画
        /// </summary>
        public void ReleasePageAnimation()
        {
            try
            {
                if (_pageAnimation != null)
                {
                    _pageAnimation.StopStoryboard();
                    _pageAnimation.RemoveStoryboard();
                }
            }
            catch (Exception e)
            {
                Log.Error("ReleasePageAnimation 释放页面动画资源错误" + e.Message);
            }
        }

        /// <summary>
        /// 页面动画结束事件
        /// </summary>
        private void _pageAnimation_AnimationEndEvent(object sender, EventArgs e)
        {
            // The storyboard is released when it ends and listeners are then told; the event is
            // raised even when nothing was released.
            if (_parentControl != null && _pageAnimation != null)
            {
                ReleasePageAnimation();
            }
            if (PageAnimationEndEvent != null)
            {
                PageAnimationEndEvent(this, new EventArgs());
            }
        }

        #endregion

        #region 呼唤下一个串行列动画

        /// <summary>
        /// 獲取下一個串行列動畫
        /// </summary>
        /// <returns></returns>
        public SeriesAnimations GetNextSerAnimations()
        {
            for (int i = 0; i < _serAnimationsList.Count; i++)
            {
                // The current series is skipped so it is not picked again. With series starting at
                // 0 and 1700 and the playhead at 1700, the second one is returned.
                if (_serAnimationsList[i].StartTime >= _curTime && _serAnimationsList[i] != _curSerAnimations)
                {
                    return _serAnimationsList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取上一个串行列动画
        /// </summary>
        /// <returns></returns>
        public SeriesAnimations GetPreSerAnimations()
        {
            for (int i = 0; i < _serAnimationsList.Count; i++)
            {
                // Needs EndTime to equal the playhead exactly, as left by StopAnimationInOrder or
                // the end handler.
                if (_serAnimationsList[i].EndTime == _curTime && _serAnimationsList[i] != _curSerAnimations)
                {
                    return _serAnimationsList[i];
                }
            }
            return null;
        }

        #endregion

        #region 停止预览方法与界面交互

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            // Drops the control references only; animations and storyboards are left as they are.
            _parentControl = null;
            _dependencedControl = null;
        }

        /// <summary>
        /// 依附的控件（预览控件）单机事件
        /// </summary>
        private void _dependencedControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BeginAnimation();
        }

        private void _dependencedControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 父级控件单机事件（目前未使用）
        /// </summary>
        private void _parentControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 结束页面动画
        /// </summary>
        public void EndPageAnimation()
        {
            // Acts only while the page animation is running, and raises PageAnimationEndEvent
            // itself after releasing it.
            if (PageAnimation != null && PageAnimation.IsActive)
            {
                ReleasePageAnimation();
                if (PageAnimationEndEvent != null)
                {
                    PageAnimationEndEvent(this, new EventArgs());
                }
            }
        }

        public void NextAnimation()
        {
            // Advances only when no page animation is playing and CanPlay is set; in every other
            // case CanPlay ends up true, so one blocked call re-enables the next.
            if (this.PageAnimation == null || !this.PageAnimation.IsActive)
            {
                if (this.CanPlay)
                {
                    BeginAnimation();
                    return;
                }
            }
            this.CanPlay = true;
        }

        #endregion

        #region 动画事件

        /// <summary>
        /// 动画开始事件
        /// </summary>
        private void AnimationManager_AnimationStartEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 动画结束事件
        /// </summary>
        private void AnimationManager_AnimationEndEvent(object sender, EventArgs e)
        {
            try
            {
                // The sender is the animation that finished; the playhead never moves backwards
                // here.
                AnimationBase ani = sender as AnimationBase;
                //播放到动画的结束时间才设置为动画结束时间
                if (_curTime < ani.EndTime)
                {
                    _curTime = ani.EndTime;
                }

                //串行列当前动画结束
                if (_curSerAnimations != null && _curSerAnimations.EndTime == _curTime)
                {
                    _curSerAnimations = null;
                }
                else if (_curSerAnimations != null && _curSerAnimations.EndTime > _curTime)
                {
                    for (int i = 0; i < _curSerAnimations.AnimationList.Count; i++)
                    {
                        //判断当前动画与串行列的动画控件一致，并且属性也一致，要继续设置动画效果
                        AnimationBase aniItem = _curSerAnimations.AnimationList[i];
                        // Active members on the same control and property continue their effect.
                        // Members due at the new playhead are begun, for example an AfterLast item
                        // starting at 500 ms when a 500 ms one ends.
                        if (aniItem.IsActive && aniItem.UiControl == ani.UiControl && aniItem.ConflictProp == ani.ConflictProp)
                        {
                            aniItem.ContinueShowEffect();
                        }

                        //判断该串行列动画是否已经开始，未开始则开始动画
                        if (aniItem.StartTime == _curTime && !aniItem.IsActive)
                        {
                            aniItem.BeginStoryboard();
                        }
                    }
                }

                //所有动画一起结束
                if (GetNextSerAnimations() == null && _curSerAnimations == null)
                {
                    // The whole run is over once nothing is current and nothing is left; with
                    // quit-after-end set, the storyboards are released before the event is raised.
                    if (_isQuitPreViewAfterEnd)
                    {
                        ReleaseAnimation();
                    }
                    if (AllAnimationEndEvent != null)
                    {
                        AllAnimationEndEvent(this, new EventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so one failing animation does not stop the
                // event chain.
                Log.Error("AnimationManager_AnimationEndEvent 动画结束事件错误" + ex.Message);
            }
        }
        #endregion
    }
}
