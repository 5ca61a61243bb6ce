/*
 * Defines the base animation that wraps a cloned WPF Storyboard and drives a target element,
 * serving as the parent of the enter, stress, quit and page effects built below. Constructors call
 * InitField and then LoadStoryboard, which clones the named resource storyboard and binds its
 * Duration and BeginTime to this object's KeyFramesDuration and Delay, so later changes to
 * Duration or Delay retime the storyboard through property-change notifications. BeginStoryboard,
 * StopStoryboard, RemoveStoryboard and SkipToFill update IsActive, act on this storyboard and then
 * recurse into the child animation list, so a whole tree is driven from its root. Instances
 * persist as XML with times stored as ticks, and DeserializeFromXml rebuilds the concrete subclass
 * from the TypeName element. Two static converters build new animations from legacy models and
 * page animation names.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using System.Windows.Media.Animation;
using System.Windows.Data;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes;
using System.ComponentModel;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using System.Xml.Serialization;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Interface;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation
{
    /// <summary>
    /// 动画类的基类，继承此类编写动画类
    /// </summary>
    [XmlType("AnimationBase")]
    public class AnimationBase : INotifyPropertyChanged, IAnimationSerialize
    {
        #region 公共属性
        /// <summary>
        /// Serialized as its own element; InitField sets it to an empty string during construction.
        /// </summary>
        protected string _name;
        [XmlElement]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// 动画缩略图
        /// </summary>
        protected BitmapImage _bitmapImg;
        /// <summary>
        /// 获取动画缩略图
        /// </summary>
        public BitmapImage BitmapImg
        {
            // The base class never assigns _bitmapImg, so this stays null unless a subclass sets
            // it.
            get { return _bitmapImg; }
        }
        /// <summary>
        /// 动画名对应的动画对象资源
        /// </summary>
        protected string _storyboardName;
        /// <summary>
        /// 动画类型
        /// </summary>
        protected AnimatioanEnum.AnimationType _aniType;
        /// <summary>
        /// 获取动画类型
        /// </summary>
        public AnimatioanEnum.AnimationType AniType
        {
            // InitField sets Enter; there is no setter, so only this class hierarchy changes it.
            get { return _aniType; }
        }
        /// <summary>
        /// 是否是活动的动画
        /// 用于为UI提供动画驱动
        /// </summary>
        protected bool _isActive;
        /// <summary>
        /// 获取是否是活动的动画
        /// 用于为UI提供动画驱动
        /// </summary>
        public bool IsActive
        {
            // True from BeginStoryboard until StopStoryboard, RemoveStoryboard, SkipToFill or the
            // storyboard's Completed handler clears it.
            get { return _isActive; }
        }
        /// <summary>
        /// 动画开始时间
        /// 用于为时间线为服务
        /// </summary>
        protected double _startTime;
        /// <summary>
        /// 动画开始时间
        /// 用于为时间线为服务
        /// </summary>
        [XmlIgnore]
        public double StartTime
        {
            // Start and end times are excluded from XML, and nothing here feeds them into the
            // storyboard, which is timed by Delay and Duration instead.
            get { return _startTime; }
            set { _startTime = value; }
        }
        /// <summary>
        /// 动画结束时间
        /// 用于为时间线为服务
        /// </summary>
        protected double _endTime;
        /// <summary>
        /// 动画结束时间
        /// 用于为时间线为服务
        /// </summary>
        [XmlIgnore]
        public double EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        /// <summary>
        /// 动画开始方式
        /// </summary>
        protected AnimatioanEnum.StartType _animationStartType;
        [XmlElement]
        public AnimatioanEnum.StartType AnimationStartType
        {
            // Persisted; InitField defaults it to Click, and every legacy conversion below also
            // sets Click.
            get { return _animationStartType; }
            set { _animationStartType = value; }
        }
        /// <summary>
        /// 执行动画的对象
        /// </summary>
        protected UIElement _uiControl;
        /// <summary>
        /// 执行动画的对象
        /// </summary>
        [XmlIgnore]
        public UIElement UiControl
        {
            // The base class stores this element but never reads it; the DependencyObject
            // constructor fills _uiDepObj instead, so each constructor sets at most one of the two
            // targets.
            get { return _uiControl; }
            set { _uiControl = value; }
        }
        /// <summary>
        /// 执行动画的对象
        /// </summary>
        protected DependencyObject _uiDepObj;
        /// <summary>
        /// 动画对象的持续时间
        /// </summary>
        protected TimeSpan _duration;
        /// <summary>
        /// 获取动画对象的持续时间
        /// </summary>
        [XmlIgnore]
        public virtual TimeSpan Duration
        {
            get { return _duration; }
            // Raising KeyFramesDuration as well as Duration matters because LoadStoryboard binds
            // the storyboard's Duration to KeyFramesDuration; without the second notification the
            // bound storyboard would keep its old length.
            set { _duration = value; Notify("Duration"); Notify("KeyFramesDuration"); }
        }
        /// <summary>
        /// Persists the duration as a tick count under the element name Duration, because the
        /// TimeSpan property is excluded; 500 milliseconds is stored as 5000000. The setter goes
        /// through Duration so the notifications also fire on load.
        /// </summary>
        [XmlElement(ElementName = "Duration")]
        [Browsable(false)]
        public virtual long DurationTicks
        {
            get { return _duration.Ticks; }
            set { this.Duration = new TimeSpan(value); }
        }
        /// <summary>
        /// 动画对象的延迟时间
        /// </summary>
        protected TimeSpan _delay;
        /// <summary>
        /// 动画对象的延迟时间
        /// </summary>
        [XmlIgnore]
        public virtual TimeSpan Delay
        {
            get { return _delay; }
            // The storyboard's BeginTime is bound to this property, so Delay sets how long after
            // Begin the storyboard starts.
            set { _delay = value; Notify("Delay"); }
        }
        /// <summary>
        /// Same tick scheme as DurationTicks: a 2 second delay is stored as 20000000 and restored
        /// through the Delay setter.
        /// </summary>
        [Browsable(false)]
        [XmlElement(ElementName = "Delay")]
        public virtual long DelayTicks
        {
            get { return _delay.Ticks; }
            set { this.Delay = new TimeSpan(value); }
        }
        /// <summary>
        /// 动画关键帧的持续时间
        /// </summary>
        public virtual Duration KeyFramesDuration
        {
            // Wraps the current duration in a new Duration value on each read, giving the type
            // that the storyboard's Duration binding expects.
            get { return new Duration(_duration); }
        }
        /// <summary>
        /// 效果选项对象
        /// </summary>
        protected EffectOptionsBase _effectOption;
        /// <summary>
        /// 获取或者设置效果选项对象
        /// </summary>
        [XmlIgnore]
        public virtual EffectOptionsBase EffectOption
        {
            // InitField gives each instance a plain EffectOptionsBase, so this is not null unless
            // null is assigned; it is excluded from XML.
            get { return _effectOption; }
            set { _effectOption = value; }
        }
        /// <summary>
        /// 执行动画对象的动画对象
        /// </summary>
        protected Storyboard _animationStoryboard;
        /// <summary>
        /// 冲突属性的枚举
        /// </summary>
        protected AnimatioanEnum.ConflictPropertyEnum _conflictProp;
        /// <summary>
        /// 获取动画冲突属性
        /// </summary>
        public AnimatioanEnum.ConflictPropertyEnum ConflictProp
        {
            get { return _conflictProp; }
        }
        /// <summary>
        /// 类型名
        /// </summary>
        protected string _typeName;
        /// <summary>
        /// 获取或者设置类型名
        /// </summary>
        [XmlElement]
        public string TypeName
        {
            // Holds the name that DeserializeFromXml reads back to pick the class to rebuild; the
            // base default is the full name of AnimationBase.
            get { return _typeName; }
            set { _typeName = value; }
        }
        /// <summary>
        /// 效果选项的类型
        /// </summary>
        protected AnimatioanEnum.EffectOptionType _effectOptionType;
        /// <summary>
        /// 获取效果选项的类型
        /// </summary>
        public AnimatioanEnum.EffectOptionType EffectOptionType
        {
            get { return _effectOptionType; }
        }
        /// <summary>
        /// 伴随动画列表
        /// </summary>
        protected List<AnimationBase> _childAnimationList;
        /// <summary>
        /// 获取伴随动画列表
        /// </summary>
        [XmlIgnore]
        public List<AnimationBase> ChildAnimationList
        {
            // InitField creates this list empty and the class never replaces it, so the recursive
            // loops below iterate it without a null check; with no setter, children can only be
            // added to this list instance.
            get { return _childAnimationList; }
        }
        /// <summary>
        /// 是否是伴随动画
        /// </summary>
        private bool _isChild;

        /// <summary>
        /// 动画类型的容器控件
        /// </summary>
        protected DependencyObject _containerControl;
        /// <summary>
        /// 获取或者设置动画类型的容器控件
        /// </summary>
        [XmlIgnore]
        public DependencyObject ContainerControl
        {
            // Set by PrepareAnimation, which also hands the same container to each child.
            get { return _containerControl; }
            set { _containerControl = value; }
        }

        /// <summary>
        /// Persisted flag marking a companion animation; InitField sets it to false.
        /// </summary>
        [XmlElement]
        public bool IsChild
        {
            get { return _isChild; }
            set { _isChild = value; }
        }
        /// <summary>
        /// 记录动画在动画列表中的索引值
        /// </summary>
        private int _index;
        /// <summary>
        /// Persisted position in the animation list; InitField sets -1 before any position is
        /// assigned.
        /// </summary>
        [XmlElement]
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
        #endregion 公共属性

        #region 事件定义
        /// <summary>
        /// 动画开始执行时引发
        /// </summary>
        public event EventHandler<EventArgs> AnimationStartEvent;
        /// <summary>
        /// 动画执行结束时引发
        /// </summary>
        public event EventHandler<EventArgs> AnimationEndEvent;
        /// <summary>
        /// Raised through Notify for Duration, KeyFramesDuration and Delay, which is how the
        /// bindings made in LoadStoryboard see new values.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion 事件定义

        #region 公共方法
        /// <summary>
        /// 动画类的构造方法，初始化动画类
        /// </summary>
        public AnimationBase()
        {
            // InitField must run before LoadStoryboard because the lookup uses _storyboardName.
            // Both are virtual and called from the constructor, so a subclass override runs before
            // that subclass's own constructor body.
            InitField();
            LoadStoryboard();
        }
        public AnimationBase(UIElement uiControl)
        {
            // The target is stored before InitField and LoadStoryboard so overrides of either can
            // already see it.
            _uiControl = uiControl;
            InitField();
            LoadStoryboard();
        }
        public AnimationBase(DependencyObject uiControl)
        {
            _uiDepObj = uiControl;
            InitField();
            LoadStoryboard();
        }

        /// <summary>
        /// Uses AnimationBase as the declared type; the concrete class is recovered later from the
        /// TypeName element.
        /// </summary>
        public virtual string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(AnimationBase));
        }

        /// <summary>
        /// The XML must contain a TypeName child; its value is read before deserializing so the
        /// right subclass can be chosen.
        /// </summary>
        public static AnimationBase DeserializeFromXml(string xml)
        {
            //通过xml中的TypeName标签的类型名来解析类型
            XElement element = XElement.Parse(xml);//将xml解析为XElement

            string typeName = element.Element("TypeName").Value;
            // A non-empty name must contain AnimationLib., and everything before that marker is
            // replaced by this class's namespace prefix; a name ending in
            // AnimationLib.Animation.Enter.FadeInAnimation under another root becomes
            // TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter.FadeInAnimation.
            if (!string.IsNullOrEmpty(typeName))
            {
                //处理类型名，假如动画对象类定义了EditorType路径下，把类型名改成定义的路径下对象类型名
                int end = typeName.IndexOf("AnimationLib.");
                int start = typeof(AnimationBase).FullName.IndexOf("AnimationLib.");
                typeName = typeof(AnimationBase).FullName.Substring(0, start) + typeName.Substring(end);
            }
            // Type.GetType with a name that carries no assembly part searches the calling assembly
            // and the core library, so the rewritten name resolves inside this assembly.
            Type type = Type.GetType(typeName);
            // The as cast yields null instead of throwing if the result is not an AnimationBase.
            return AnimationSerializeHelper.DeserializeDataContractFromXml(xml, type) as AnimationBase;
        }

        /// <summary>
        /// Maps a legacy model to a new animation by its category and display name, returning null
        /// for a null model, for None, for other categories and for any unlisted name; each result
        /// starts on click with zero delay.
        /// </summary>
        public static AnimationBase ConvertOldAniToNewAni(AnimationModel aniModel)
        {
            if (aniModel != null)
            {
                switch (aniModel.AnimationType)
                {
                    case AnimationType.None:
                        return null;
                    // Show-up names map to enter animations: the fly-in name gives a 500
                    // millisecond FlyInAnimation from the right top, the fade-in name a 2 second
                    // FadeInAnimation.
                    case AnimationType.ShowUp:
                        if (aniModel.AnimationName == "飞入")
                        {
                            // Object initializer values are applied after the constructor has run
                            // LoadStoryboard, so the Duration set here replaces the storyboard's
                            // own length through the KeyFramesDuration binding.
                            return new Animation.Enter.FlyInAnimation()
                            {
                                EightDirEffectOption = new EightDirectionEffectOption() { EightDirEnum = EightDirectionEnum.RightTop },
                                Duration = new TimeSpan(0, 0, 0, 0, 500),
                                Delay = new TimeSpan(0, 0, 0),
                                AnimationStartType = AnimatioanEnum.StartType.Click
                            };
                        }
                        if (aniModel.AnimationName == "淡入")
                        {
                            return new Animation.Enter.FadeInAnimation()
                            {
                                Duration = new TimeSpan(0, 0, 2),
                                Delay = new TimeSpan(0, 0, 0),
                                AnimationStartType = AnimatioanEnum.StartType.Click
                            };
                        }
                        return null;
                    // Stress names map to a 500 millisecond TwinkleAnimation or a 5 second
                    // FadeAnimation.
                    case AnimationType.Stress:
                        if (aniModel.AnimationName == "闪烁")
                        {
                            return new Animation.Stress.TwinkleAnimation()
                            {
                                Duration = new TimeSpan(0, 0, 0, 0, 500),
                                Delay = new TimeSpan(0, 0, 0),
                                AnimationStartType = AnimatioanEnum.StartType.Click
                            };
                        }
                        if (aniModel.AnimationName == "淡入淡出")
                        {
                            return new Animation.Stress.FadeAnimation()
                            {
                                Duration = new TimeSpan(0, 0, 5),
                                Delay = new TimeSpan(0, 0, 0),
                                AnimationStartType = AnimatioanEnum.StartType.Click
                            };
                        }
                        return null;
                    // Disappear names map to a 500 millisecond FlyOutAnimation toward the right
                    // bottom or a 2 second FadeOutAnimation.
                    case AnimationType.Disappear:
                        if (aniModel.AnimationName == "飞出")
                        {
                            return new Animation.Quit.FlyOutAnimation()
                            {
                                EightDirOutEffectOption = new EightDirectionForOutEffectOption() { EightDirOutEnum = EightDirectionForOutEnum.ToRightBottom },
                                Duration = new TimeSpan(0, 0, 0, 0, 500),
                                Delay = new TimeSpan(0, 0, 0),
                                AnimationStartType = AnimatioanEnum.StartType.Click
                            };
                        }
                        if (aniModel.AnimationName == "淡出")
                        {
                            return new Animation.Quit.FadeOutAnimation()
                            {
                                Duration = new TimeSpan(0, 0, 2),
                                Delay = new TimeSpan(0, 0, 0),
                                AnimationStartType = AnimatioanEnum.StartType.Click
                            };
                        }
                        return null;
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 把旧的页面动画对象转换为新的页面动画对象
        /// </summary>
        /// <param name="aniName"></param>
        /// <returns></returns>
        public static AnimationBase ConvertOldPageAniToNewPageAni(string aniName)
        {
            // Both page animations last 1 second; a null or unrecognized name reaches the default
            // branch and returns null, since a null string matches no case label.
            switch (aniName)
            {
                case "淡入":
                    return new Animation.Enter.FadeInAnimation()
                    {
                        Duration = new TimeSpan(0, 0, 1),
                        Delay = new TimeSpan(0, 0, 0),
                        AnimationStartType = AnimatioanEnum.StartType.Click
                    };
                case "缩放":
                    return new Animation.Page.PageZoomAnimation()
                    {
                        Duration = new TimeSpan(0, 0, 1),
                        Delay = new TimeSpan(0, 0, 0),
                        AnimationStartType = AnimatioanEnum.StartType.Click
                    };
                default:
                    return null;
            }
        }
        #endregion 公共方法

        #region 保护方法
        /// <summary>
        /// 触发执行动画开始执行时引发事件
        /// </summary>
        protected void TriggerAnimationStartEvent()
        {
            // Raised only when there are subscribers; BeginStoryboard calls this after setting
            // IsActive and before starting the storyboard.
            if (this.AnimationStartEvent != null)
            {
                this.AnimationStartEvent(this, new EventArgs());
            }
        }
        /// <summary>
        /// 初始化动画类的属性
        /// </summary>
        protected virtual void InitField()
        {
            // An override that sets _storyboardName decides which resource LoadStoryboard clones,
            // since this runs first in every constructor.
            _name = "";
            _storyboardName = "";
            _isChild = false;
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;
            _conflictProp = AnimatioanEnum.ConflictPropertyEnum.None;
            _effectOption = new EffectOptionsBase();
            // Type.ToString returns the full type name, which DeserializeFromXml later rewrites.
            _typeName = typeof(AnimationBase).ToString();
            _effectOptionType = AnimatioanEnum.EffectOptionType.Common;
            _childAnimationList = new List<AnimationBase>();
            _index = -1;
        }
        /// <summary>
        /// 加载动画的故事板，用需要子类进行重写实现
        /// </summary>
        protected virtual void LoadStoryboard()
        {
            // The as cast turns a missing or non-Storyboard resource into null, and then
            // _animationStoryboard is left unset.
            Storyboard rs = AnimatioanResourceManager.GetResource(_storyboardName) as Storyboard;
            if (rs != null)
            {
                // Cloning gives each instance its own modifiable storyboard, so the bindings and
                // handlers added below do not touch the shared resource.
                _animationStoryboard = rs.Clone();
                if (_animationStoryboard != null)
                {
                    // Copies the resource's length into Duration before binding; Duration.TimeSpan
                    // throws unless the resource storyboard has an explicit time span.
                    this.Duration = _animationStoryboard.Duration.TimeSpan;
                    Binding durationBinding = new Binding();
                    durationBinding.Path = new PropertyPath("KeyFramesDuration");
                    durationBinding.Source = this;
                    // From here the storyboard's Duration follows KeyFramesDuration and its
                    // BeginTime follows Delay, each updated through PropertyChanged.
                    BindingOperations.SetBinding(_animationStoryboard, Storyboard.DurationProperty, durationBinding);

                    Binding beginTimeBinding = new Binding();
                    beginTimeBinding.Path = new PropertyPath("Delay");
                    beginTimeBinding.Source = this;
                    BindingOperations.SetBinding(_animationStoryboard, Storyboard.BeginTimeProperty, beginTimeBinding);

                    //判断动画是否取消
                    _animationStoryboard.Completed -= _animationStoryboard_Completed;
                    // Removing before adding keeps a single subscription if the same storyboard is
                    // hooked again.
                    _animationStoryboard.Completed += _animationStoryboard_Completed;
                    _animationStoryboard.RemoveRequested -= _animationStoryboard_RemoveRequested;
                    _animationStoryboard.RemoveRequested += _animationStoryboard_RemoveRequested;
                }
            }
        }
        /// <summary>
        /// 动画故事板执行结束时执行，用于恢复动画的执行状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            // Clears the flag, removes each child's storyboard so companion effects end with the
            // main one, and only then raises the end event with the storyboard's arguments.
            _isActive = false;
            if (ChildAnimationList != null)
            {
                //把伴随的动画移除
                foreach (AnimationBase childAni in ChildAnimationList)
                {
                    childAni.RemoveStoryboard();
                }
            }

            if (AnimationEndEvent != null)
            {
                this.AnimationEndEvent(this, e);
            }
        }
        /// <summary>
        /// 动画故事板被移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void _animationStoryboard_RemoveRequested(object sender, EventArgs e)
        {

        }

        protected void Notify(string property)
        {
            // Raised only when someone listens; names passed here must match the property paths
            // used in the LoadStoryboard bindings.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion 保护方法

        #region 内部方法
        internal virtual void BeginStoryboard()
        {
            // The flag and start event come first, then this storyboard, then each child in list
            // order. A storyboard must already be loaded, because _animationStoryboard is used
            // without a check.
            this._isActive = true;
            TriggerAnimationStartEvent();
            _animationStoryboard.Begin();
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.BeginStoryboard();
            }
        }

        internal virtual void StopStoryboard()
        {
            this._isActive = false;
            // Stop halts playback of this storyboard, and then each child is stopped the same way.
            _animationStoryboard.Stop();

            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.StopStoryboard();
            }
        }
        internal virtual void RemoveStoryboard()
        {
            this._isActive = false;
            // Remove detaches the storyboard from its targets; the Completed handler calls this on
            // each child.
            _animationStoryboard.Remove();
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.RemoveStoryboard();
            }
        }

        internal virtual void SkipToFill()
        {
            this._isActive = false;
            // Jumps to the end of the active period so the fill state shows at once, then does the
            // same for each child.
            this._animationStoryboard.SkipToFill();
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.SkipToFill();
            }
        }

        internal virtual void PrepareAnimation(DependencyObject containerControl)
        {
            // The container is stored before recursing so each child receives the same object.
            _containerControl = containerControl;
            
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.PrepareAnimation(_containerControl);
            }
        }
        internal virtual void SetInitialState(DependencyObject containerControl)
        {
            // Children are given the container stored by PrepareAnimation, not the argument, so
            // PrepareAnimation has to run first for them to receive one.
            foreach (AnimationBase childAni in this.ChildAnimationList)
            {
                childAni.SetInitialState(_containerControl);
            }
        }

        /// <summary>
        /// Does nothing in the base class; subclasses may override it.
        /// </summary>
        internal virtual void ContinueShowEffect()
        {

        } 
        #endregion 内部方法
    }
}
