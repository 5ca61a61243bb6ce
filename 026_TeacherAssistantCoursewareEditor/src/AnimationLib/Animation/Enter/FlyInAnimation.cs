/*
 * Runs a "fly in" entrance: the control starts just outside one edge or corner of its container
 * and slides back to its own Canvas position. LoadStoryboard clones the shared storyboard and
 * binds its duration, delay and second key times to this object. PrepareAnimation then calls
 * SetParameters to write the start and end values for the chosen direction, and saves the
 * control's original left and top. StopStoryboard, RemoveStoryboard and completion put those saved
 * coordinates back through RestoreControlState. For a child inside a group, the start values are
 * shifted by the child's offset within the group, and children are shown only after the group's
 * fly-in completes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using System.Linq;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    public class FlyInAnimation : AnimationBase
    {
        #region 属性

        /// <summary>
        /// Backing field for the direction; InitField creates a default instance, and SetParameters
        /// switches on its EightDirEnum.
        /// </summary>
        protected EightDirectionEffectOption _eightDirEffectOption;    //八个方向 效果选项
        [XmlElement]
        public EightDirectionEffectOption EightDirEffectOption
        {
            get { return _eightDirEffectOption; }
            // Also assigns base.EffectOption, so the base class and this class use the same option
            // object.
            set
            {
                _eightDirEffectOption = value;
                base.EffectOption = value;
            }
        }

        /// <summary>
        /// 动画时长，修改时通知关键帧时间更新
        /// </summary>
        [XmlIgnore]
        public override TimeSpan Duration
        {
            get { return base.Duration; }
            // Raising both notifications lets the bindings made in LoadStoryboard pick up the new
            // value, both on the storyboard Duration and on every second key frame's KeyTime.
            set
            {
                base.Duration = value;
                Notify("KeyFramesDuration");
                Notify("KeyFrameKeyTime2");
            }
        }

        /// <summary>
        /// 第二个关键帧的时间
        /// </summary>
        public KeyTime KeyFrameKeyTime2
        {
            // Bound to the KeyTime of the second key frame of each key-frame timeline, so that
            // frame falls at the current duration.
            get
            {
                return _duration;
            }
        }

        /// <summary>
        /// uiControl原始相对于父容器的left值，用于控件的还原
        /// </summary>
        protected double _uiControlOldLeft;

        /// <summary>
        /// uiControl原始相对于父容器的top值，用于控件的还原
        /// </summary>
        protected double _uiControlOldTop;

        /// <summary>
        /// Start at 0 and are only assigned in SetParameters when this is a child found inside a
        /// group; they then hold the child's position relative to the group's top-level item.
        /// </summary>
        private double _offsetX;       //控件组的偏移量
        private double _offsetY;       //控件组的偏移量

        #endregion



        #region 构造函数

        public FlyInAnimation() { }
        public FlyInAnimation(UIElement uiElement)
            :
            base(uiElement)
        { }

        #endregion

        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FlyInAnimation));
        }

        #region 重写基类函数

        /// <summary>
        /// double.NaN in the two saved coordinates means "not captured yet". PrepareAnimation fills
        /// them and RemoveStoryboard clears them back to NaN.
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            _name = "飞入";
            _storyboardName = "FlyInStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;   //动画类型
            _animationStartType = AnimatioanEnum.StartType.Click;   //动画开始类型
            _eightDirEffectOption = new EightDirectionEffectOption();
            _uiControlOldLeft = double.NaN;
            _uiControlOldTop = double.NaN;
            _typeName = typeof(FlyInAnimation).ToString();
        }


        /// <summary>
        /// 无时间轴，只加载故事板，让根据方向选择不同的故事板
        /// </summary>
        protected override void LoadStoryboard()
        {

            // Clones the shared resource so that each instance can bind and change its own key
            // frames without affecting other animations using the same resource;
            // base.LoadStoryboard is not called.
            _animationStoryboard = (AnimatioanResourceManager.GetResource(_storyboardName) as Storyboard).Clone();

            if (_animationStoryboard != null)
            {
                // Takes the initial duration from the storyboard as authored; this assignment goes
                // through the overridden setter and raises both notifications.
                Duration = _animationStoryboard.Duration.TimeSpan;

                //绑定动画时间
                Binding binding = new Binding();
                binding.Path = new PropertyPath("KeyFramesDuration");
                binding.Source = this;
                BindingOperations.SetBinding(
                    _animationStoryboard,
                    Storyboard.DurationProperty,
                    binding);

                //绑定动画延时
                binding = new Binding();
                binding.Path = new PropertyPath("Delay");
                binding.Source = this;
                BindingOperations.SetBinding(
                    _animationStoryboard,
                    Storyboard.BeginTimeProperty,
                    binding);

                // Removing the handler before adding it keeps the handler attached once if
                // LoadStoryboard runs more than once on the same storyboard.
                _animationStoryboard.Completed -= _animationStoryboard_Completed;
                _animationStoryboard.Completed += _animationStoryboard_Completed;

                //绑定关键帧的时间
                foreach (Timeline tl in _animationStoryboard.Children)
                {
                    if (tl is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames dafk = tl as DoubleAnimationUsingKeyFrames;
                        int idx = -1;
                        // The loop variable is typed EasingDoubleKeyFrame, so each frame in these
                        // timelines is cast to that type as it is enumerated.
                        foreach (EasingDoubleKeyFrame keyframe in dafk.KeyFrames)
                        {
                            idx++;
                            // Only index 1, the end frame, is bound; the start frame at index 0
                            // stays at the key time set in the resource.
                            if (idx == 1)
                            { //第二个关键帧
                                binding = new Binding();
                                binding.Path = new PropertyPath("KeyFrameKeyTime2");
                                binding.Source = this;
                                BindingOperations.SetBinding(
                                    keyframe,
                                    DoubleKeyFrame.KeyTimeProperty,
                                    binding);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 动画播放完成时触发
        /// </summary>
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // A child's completion does nothing here; the group animation that owns it restores
            // positions and shows the children.
            if (!IsChild)
            {
                RestoreControlState();  //恢复控件的坐标
                base._animationStoryboard_Completed(sender, e);
                //因为飞入组合动画需要重设各个子动画的坐标，所以只在动画列表中添加了组合动画，而不添加其子动画，
                //所以只在组合动画完成之后才去显示子动画
                foreach (AnimationBase anibase in ChildAnimationList)
                {
                    if (_uiControl != null && anibase.UiControl != null)
                    {
                        // Children copy the parent's current visibility, which RestoreControlState
                        // has just set to Visible.
                        anibase.UiControl.Visibility = _uiControl.Visibility;
                    }
                }
            }
        }


        /// <summary>
        /// 回复动画目标UI控件的坐标值
        /// </summary>
        protected virtual void RestoreControlState()
        {
            // Restores only controls that are DesignerItem, and writes to the item's arrangement
            // model instead of the Canvas attached properties. A NaN saved value, meaning nothing
            // was captured, leaves that coordinate unchanged.
            DesignerItem item = _uiControl as DesignerItem;
            if (item != null)
            {
                if (!double.IsNaN(_uiControlOldLeft))
                {
                    item.ItemArrangementModel.LocationX = _uiControlOldLeft;
                }
                if (!double.IsNaN(_uiControlOldTop))
                {
                    item.ItemArrangementModel.LocationY = _uiControlOldTop;
                }

                item.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 设置动画参数,在这设置方向，偏移量等参数
        /// </summary>
        /// <param name="containerControl">容器:预览界面的父容器</param>
        /// <param name="uiControl">显示对象:对象上的某个动画</param>
        private void SetParameters(DependencyObject containerControl, UIElement uiControl)
        {
            // Despite their names, fwUIControl holds the container and group starts as the
            // animated control. Off-screen start positions past the right or bottom edge use the
            // container's size. Those past the left or top edge use the negative size of group.
            if (containerControl is FrameworkElement && uiControl is FrameworkElement)
            {
                FrameworkElement fwUIControl = containerControl as FrameworkElement;
                FrameworkElement group = uiControl as FrameworkElement;

                //获取控件所属组的偏移
                if (IsChild && _uiControl != null && _uiControl is DesignerItem)
                {
                    DesignerItem item = _uiControl as DesignerItem;
                    DesignerCanvas dCanvas = item.Parent as DesignerCanvas;
                    if (item != null && dCanvas != null)
                    {
                        foreach (DesignerItem item1 in dCanvas.Children)
                        {
                            //动画的对象应该是组
                            if (item1.ParentID == Guid.Empty)
                            {
                                List<IGroupable> groupList = GroupService.GetGroupMembers(item1, dCanvas);
                                if (groupList.Contains(item))
                                {
                                    group = item1;
                                    Point point =
                                        item.TransformToVisual(item1).Transform(new Point(0, 0));
                                    _offsetX = point.X;
                                    _offsetY = point.Y;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Timelines named "LeftKeyFrames" drive the horizontal position; any other
                // key-frame timeline is treated as the vertical one. Index 0 is the off-screen
                // start value and index 1 is the final position.
                foreach (Timeline tl in _animationStoryboard.Children)
                {
                    if (tl is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames dafk = tl as DoubleAnimationUsingKeyFrames;
                        int idx = -1;
                        foreach (EasingDoubleKeyFrame keyframe in dafk.KeyFrames)
                        {
                            idx++;
                            // Directions moving on one axis only (Top, Left, Right, Bottom) set
                            // both frames of the other axis to the control's current coordinate,
                            // so that axis does not move.
                            switch (_eightDirEffectOption.EightDirEnum)
                            {
                                case EightDirectionEnum.Top:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            // Starts one group height above the top edge. For
                                            // example, a group Height of 120 and _offsetY of 40
                                            // give -80. An unset (NaN) Height falls back to
                                            // ActualHeight.
                                            keyframe.Value = double.IsNaN(group.Height) ? (-group.ActualHeight + _offsetY) : (-group.Height + _offsetY);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.Left:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            // Starts one group width left of the container. For
                                            // example, Width 200 and _offsetX 30 give -170, so the
                                            // child keeps its place relative to the rest of the
                                            // group.
                                            keyframe.Value = double.IsNaN(group.Width) ? (-group.ActualWidth + _offsetX) : (-group.Width + _offsetX);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = Canvas.GetTop(uiControl);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.LeftBottom:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(group.Width) ? (-group.ActualWidth + _offsetX) : (-group.Width + _offsetX);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            // Starts at the container's bottom edge plus the
                                            // child's group offset. For example, a container
                                            // ActualHeight of 600 with _offsetY 40 gives 640.
                                            keyframe.Value = double.IsNaN(fwUIControl.Height) ? (fwUIControl.ActualHeight + _offsetY) : (fwUIControl.Height + _offsetY);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.LeftTop:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(group.Width) ? (-group.ActualWidth + _offsetX) : (-group.Width + _offsetX);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(group.Height) ? (-group.ActualHeight + _offsetY) : (-group.Height + _offsetY);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.Right:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            // Starts at the container's right edge. For example, a
                                            // container Width of 800 and _offsetX 0 give 800, with
                                            // a NaN Width falling back to ActualWidth.
                                            keyframe.Value = double.IsNaN(fwUIControl.Width) ? (fwUIControl.ActualWidth + _offsetX) : (fwUIControl.Width + _offsetX);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.RightBottom:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(fwUIControl.Width) ? (fwUIControl.ActualWidth + _offsetX) : (fwUIControl.Width + _offsetX);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(fwUIControl.Height) ? (fwUIControl.ActualHeight + _offsetY) : (fwUIControl.Height + _offsetY);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.RightTop:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(fwUIControl.Width) ? (fwUIControl.ActualWidth + _offsetX) : (fwUIControl.Width + _offsetX);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                        }
                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(group.Height) ? (-group.ActualHeight + _offsetY) : (-group.Height + _offsetY);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                                case EightDirectionEnum.Bottom:
                                    //设置不同方向的关键帧的起始值和结束值
                                    if (dafk.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = Canvas.GetLeft(uiControl);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = Canvas.GetLeft(uiControl);
                                        }

                                    }
                                    else
                                    {
                                        if (idx == 0)
                                        {
                                            keyframe.Value = double.IsNaN(fwUIControl.Height) ? (fwUIControl.ActualHeight + _offsetY) : (fwUIControl.Height + _offsetY);
                                        }
                                        else if (idx == 1)
                                        {
                                            keyframe.Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            // The base call comes first. SetParameters relies on _animationStoryboard, and this
            // class creates it in LoadStoryboard.
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {

                SetParameters(containerControl, _uiControl);

                if (_uiControl != null)
                {
                    // Captures the original position only once. Repeated preparations keep the
                    // first value until RemoveStoryboard resets it to NaN, and a NaN Canvas
                    // coordinate is saved as 0.
                    if (double.IsNaN(_uiControlOldLeft))
                    {
                        _uiControlOldLeft = double.IsNaN(Canvas.GetLeft(_uiControl))
                                           ? 0
                                           : Canvas.GetLeft(_uiControl);
                    }
                    if (double.IsNaN(_uiControlOldTop))
                    {
                        _uiControlOldTop = double.IsNaN(Canvas.GetTop(_uiControl))
                                          ? 0
                                          : Canvas.GetTop(_uiControl);
                    }
                }
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }

        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                // The control is hidden until BeginStoryboard makes it visible. This way it does
                // not appear at its final position before flying in.
                _uiControl.Visibility = Visibility.Hidden;
            }
        }

        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
            }
            base.BeginStoryboard();   //动画对象由基类对象来管理
        }

        internal override void StopStoryboard()
        {
            base.StopStoryboard();

            // Runs after the base stop so that the saved coordinates are written back once the
            // animated values are released.
            RestoreControlState();
        }
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_uiControl != null)
            {
                // Passing null removes any animation on each of these properties so that their
                // local values apply again. The order is: clear the animations, remove child
                // storyboards, restore positions, then reset the saved coordinates.
                _uiControl.BeginAnimation(UIElement.VisibilityProperty, null);
                _uiControl.BeginAnimation(Canvas.TopProperty, null);
                _uiControl.BeginAnimation(Canvas.LeftProperty, null);

                foreach (AnimationBase anibase in ChildAnimationList)
                {
                    anibase.RemoveStoryboard();
                }
                RestoreControlState();
                // Resetting to NaN makes the next PrepareAnimation capture the control's position
                // again.
                _uiControlOldLeft = double.NaN;
                _uiControlOldTop = double.NaN;
            }
        }

        #endregion  //重写基类函数
    }
}
