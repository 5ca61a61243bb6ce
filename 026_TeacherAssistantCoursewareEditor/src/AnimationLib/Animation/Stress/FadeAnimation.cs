/*
 * Dims and restores a control's opacity as an emphasis effect, passing each begin, skip, stop and
 * remove call on to its child animations. LoadStoryboard binds the second key frame of each double
 * animation to half the duration. SetInitialState drops opacity to 0, PrepareAnimation targets the
 * storyboard at the control, and BeginStoryboard starts it composed onto the control.
 * RestoreControlState puts opacity back to 1 after completion, stop or removal.
 */
namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress
{
    /// <summary>
    /// 淡入淡出
    /// </summary>
    public class FadeAnimation : AnimationBase
    {
        #region Animation Duration
        /// <summary>
        /// 动画持续时间
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override System.TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                base.Duration = value;
                // These notifications refresh the key time bound in LoadStoryboard.
                this.Notify("KeyFramesDuration");
                this.Notify("KeyFrameKeyTime2");
            }
        }
        /// <summary>
        /// 关键帧持续时间(这里由于是由两部分组成了，所以将动画时间的设置为两个关健帧的持续时间之和(不考虑加速，减速))
        /// </summary>
        public override System.Windows.Duration KeyFramesDuration
        {
            get
            {
                // Integer division of ticks: a 2 s duration gives 1 s, and an odd tick count drops
                // the half tick.
                return new System.Windows.Duration(new System.TimeSpan(_duration.Ticks / 2));
            }
        }
        /// <summary>
        /// 中途动画持续时间(这里由于是由两部分组成了，所以将动画时间的设置为两个关健帧的持续时间之和(不考虑加速，减速))
        /// </summary>
        public System.Windows.Media.Animation.KeyTime KeyFrameKeyTime2
        {
            get
            {
                // The bound frame therefore sits at the midpoint of the whole effect.
                return this.KeyFramesDuration.TimeSpan;
            }
        }
        #endregion

        #region Constructor
        public FadeAnimation()
            : base()
        {
        }
        public FadeAnimation(System.Windows.UIElement uiControl)
            : base(uiControl)
        {
        }
        #endregion

        #region Serilize
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FadeAnimation));
        }
        #endregion

        #region Init prop
        protected override void InitField()
        {
            base.InitField();
            _name = "淡入淡出";
            _storyboardName = "FadeStoryboard";
            _aniType = AnimationLib.Enum.AnimatioanEnum.AnimationType.Stress;
            _animationStartType = AnimationLib.Enum.AnimatioanEnum.StartType.Click;

            _typeName = typeof(FadeAnimation).ToString();
        }
        #endregion

        #region LoadStoryboard
        protected override void LoadStoryboard()
        {
            base.LoadStoryboard();
            #region 获取关键帧
            if (_animationStoryboard != null)
            {
                foreach (System.Windows.Media.Animation.Timeline timeLine in _animationStoryboard.Children)
                {
                    // Every child is treated as a DoubleAnimationUsingKeyFrames with
                    // LinearDoubleKeyFrame frames; no type check is made.
                    System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames doubleAniKeyFrame = timeLine as System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames;
                    int frameIndex = -1;
                    foreach (System.Windows.Media.Animation.LinearDoubleKeyFrame doubleKeyFrame in doubleAniKeyFrame.KeyFrames)
                    {
                        frameIndex++;
                        switch (frameIndex)
                        {
                            // Frame 1 is bound to half the duration; frame 0 and any later frames
                            // keep their loaded key times.
                            case 1: //结束关键帧
                                System.Windows.Data.Binding keyTimebinding2 = new System.Windows.Data.Binding();
                                keyTimebinding2.Path = new System.Windows.PropertyPath("KeyFrameKeyTime2");
                                keyTimebinding2.Source = this;
                                System.Windows.Data.BindingOperations.SetBinding(doubleKeyFrame, System.Windows.Media.Animation.DoubleKeyFrame.KeyTimeProperty, keyTimebinding2);
                                break;
                        }
                    }
                }
            }
            #endregion
        }
        #endregion

        #region StoryBoard End
        protected override void _animationStoryboard_Completed(object sender, System.EventArgs e)
        {
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }
        #endregion
      
        #region Restore ControlState
        void RestoreControlState()
        {
            if (_uiControl != null)
            {
                // Opacity 1 is the state the control is returned to on completion, stop or
                // removal.
                _uiControl.Opacity = 1;
            }
        }
        #endregion

        #region Implemention Abstract Method
        internal override void PrepareAnimation(System.Windows.DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                //(实现两个双向动画对象的第一个开始之前只有一次，这样才能保证不会出现动画停止后返回原来的值)
                System.Windows.Media.Animation.Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }
        internal override void SetInitialState(System.Windows.DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                // The control starts fully transparent before the effect begins.
                _uiControl.Opacity = 0;
            }
        }
        internal override void BeginStoryboard()
        {
            if (_uiControl != null)
            {
                _isActive = true;
                TriggerAnimationStartEvent();
                if (_uiControl is System.Windows.FrameworkElement)
                {
                    // Compose adds this storyboard's animations on top of any already running on
                    // the same properties instead of replacing them; controllable is true so
                    // SkipToFill and Stop work on the same element.
                    _animationStoryboard.Begin(_uiControl as System.Windows.FrameworkElement, System.Windows.Media.Animation.HandoffBehavior.Compose,true);
                }
            }
            // Child animations are begun even when _uiControl is null, in which case no start
            // event is raised for this animation.
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.BeginStoryboard();
            }
        }
        internal override void SkipToFill()
        {
            if (_uiControl is System.Windows.FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.SkipToFill(_uiControl as System.Windows.FrameworkElement);
            }
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.SkipToFill();
            }
        }
        internal override void StopStoryboard()
        {
            if (_uiControl is System.Windows.FrameworkElement)
            {
                _isActive = false;
                _animationStoryboard.Stop(_uiControl as System.Windows.FrameworkElement);
            }
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.StopStoryboard();
            }
            RestoreControlState();//在所有都结束后才恢复状态(在单个动画质检做恢复动作是不正确的)
        }
        internal override void RemoveStoryboard()
        {
            _isActive = false;
            if (_uiControl != null)
            {
                // The opacity animation is removed first; otherwise it would keep overriding the
                // local value of 1 that RestoreControlState sets.
                _uiControl.BeginAnimation(System.Windows.UIElement.OpacityProperty, null);
                RestoreControlState();//在所有都结束后才恢复状态(在单个动画质检做恢复动作是不正确的)
                // Child animations are removed only when this animation has a control.
                foreach (AnimationBase childAni in this.ChildAnimationList)
                {
                    childAni.RemoveStoryboard();
                }
            }
        }
        #endregion
    }
}
