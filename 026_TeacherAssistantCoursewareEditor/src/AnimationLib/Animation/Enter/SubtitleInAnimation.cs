/*
 * Builds a subtitle-style entrance by reusing the fly-in storyboard and changing only its defaults
 * and key frame values. By default the element enters from the bottom. PrepareAnimation runs the
 * base preparation, then SetParameters rewrites the first two key frames of every
 * DoubleAnimationUsingKeyFrames in the storyboard. The values come from the element's Canvas
 * position and the container's size, picked by the eight-direction option. The timeline named
 * "LeftKeyFrames" receives horizontal values and every other double timeline receives vertical
 * ones. After that the storyboard is aimed at the element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using System.Xml.Serialization;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter
{
    /// <summary>
    /// Adds no fields of its own; everything it changes lives in fields inherited from
    /// FlyInAnimation.
    /// </summary>
    public class SubtitleInAnimation : FlyInAnimation
    {
        public SubtitleInAnimation()
        {
            
        }
        public SubtitleInAnimation(UIElement uiElement)
            : base(uiElement)
        {

        }

        /// <summary>
        /// Passes its own type rather than FlyInAnimation's, so the serialized data is produced for
        /// SubtitleInAnimation.
        /// </summary>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(SubtitleInAnimation));
        }

        protected override void InitField()
        {
            // The base defaults are set first, so every assignment below overrides what the fly-in
            // set.
            base.InitField();
            _name = "字幕式";
            // Uses the fly-in storyboard resource, which is where SetParameters finds its
            // "LeftKeyFrames" timeline and the other double timelines.
            _storyboardName = "FlyInStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Enter;
            _animationStartType = AnimatioanEnum.StartType.Click;
            // A fresh option object is created, so the default direction is Bottom until the
            // option is changed.
            _eightDirEffectOption = new EightDirectionEffectOption();
            _eightDirEffectOption.EightDirEnum = AnimationLib.EffectOptions.EightDirectionEnum.Bottom;
            // The saved left and top start as NaN, the same value Canvas returns for an unset
            // position.
            _uiControlOldLeft = double.NaN;
            _uiControlOldTop = double.NaN;
            _typeName = typeof(SubtitleInAnimation).ToString();
        }
        /// <summary>
        /// Does nothing unless both the container and the element are FrameworkElements, because
        /// the container's Height, ActualHeight, Width and ActualWidth are read below. Only key
        /// frames 0 and 1 of each double timeline are rewritten; any later frames keep their loaded
        /// values.
        /// </summary>
        private void SetParameters(DependencyObject containerControl, UIElement uiControl)
        {
            if (containerControl is FrameworkElement && uiControl is FrameworkElement)
            {
                FrameworkElement parent = containerControl as FrameworkElement;
                FrameworkElement child = uiControl as FrameworkElement;
                foreach (Timeline timeline in _animationStoryboard.Children)
                {
                    if (timeline is DoubleAnimationUsingKeyFrames)
                    {
                        DoubleAnimationUsingKeyFrames douTimeline = timeline as DoubleAnimationUsingKeyFrames;
                        // Counts the key frames of the current timeline; it starts at -1 so that
                        // the first frame gets 0.
                        int index = -1;
                        foreach (var key in douTimeline.KeyFrames)
                        {
                            index++;
                            // The direction is checked again for each key frame, but it doesn't
                            // change during the loop, so every frame of one call takes the same
                            // branch.
                            switch (this._eightDirEffectOption.EightDirEnum)
                            {
                                case EightDirectionEnum.Bottom:
                                    {
                                        #region
                                        // Bottom: the horizontal frames both hold the current
                                        // Canvas.Left, so the element doesn't move sideways.
                                        if (douTimeline.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                        {
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = Canvas.GetLeft(uiControl);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = Canvas.GetLeft(uiControl);
                                            }
                                        }
                                        else
                                        {
                                            // Parent size comes from Height, or from ActualHeight
                                            // when no explicit Height is set, and a NaN Top counts
                                            // as 0. With height 600 and top 100, frame 0 is 700
                                            // and frame 1 is -500.
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(parent.Height) ? parent.ActualHeight : parent.Height) + (double.IsNaN(Canvas.GetTop(child)) ? 0 : Canvas.GetTop(child));
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(Canvas.GetTop(child)) ? 0 : Canvas.GetTop(child)) - (double.IsNaN(parent.Height) ? parent.ActualHeight : parent.Height);
                                            }
                                        }
                                        #endregion
                                    }
                                    break;
                                case EightDirectionEnum.Top:
                                    {
                                        #region
                                        // Top: horizontal frames hold the current Left, or 0 if
                                        // Left is unset.
                                        if (douTimeline.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                        {
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = double.IsNaN(Canvas.GetLeft(uiControl)) ? 0 : Canvas.GetLeft(uiControl);
                                            }
                                        }
                                        else
                                        {
                                            // Mirror of Bottom. With parent height 600 and top
                                            // 100, frame 0 is -500 and frame 1 is 700.
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(Canvas.GetTop(child)) ? 0 : Canvas.GetTop(child)) - (double.IsNaN(parent.Height)?parent.ActualHeight:parent.Height);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(parent.Height) ? parent.ActualHeight : parent.Height) + (double.IsNaN(Canvas.GetTop(child)) ? 0 : Canvas.GetTop(child));
                                            }
                                        }
                                        #endregion
                                    }
                                    break;
                                case EightDirectionEnum.Left:
                                    {
                                        #region
                                        // Left: the horizontal frames carry the movement and the
                                        // vertical frames stay fixed.
                                        if (douTimeline.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                        {
                                            // Parent width is Width, or ActualWidth when Width is
                                            // NaN. With width 800 and left 50, frame 0 is -750 and
                                            // frame 1 is 850.
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(Canvas.GetLeft(child)) ? 0 : Canvas.GetLeft(child)) - (double.IsNaN(parent.Width) ? parent.ActualWidth : parent.Width);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(Canvas.GetLeft(child))?0:Canvas.GetLeft(child)) + (double.IsNaN(parent.Width) ? parent.ActualWidth : parent.Width);
                                            }
                                        }
                                        else
                                        {
                                            // Vertical frames hold the current Top (NaN treated as
                                            // 0), so the element doesn't move up or down.
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                            }
                                        }
                                        #endregion
                                    }
                                    break;
                                case EightDirectionEnum.Right:
                                    {
                                        #region
                                        if (douTimeline.GetValue(Storyboard.NameProperty).ToString() == "LeftKeyFrames")
                                        {
                                            // Mirror of Left. With width 800 and left 50, frame 0
                                            // is 850 and frame 1 is -750.
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(Canvas.GetLeft(child)) ? 0 : Canvas.GetLeft(child)) + (double.IsNaN(parent.Width) ? parent.ActualWidth : parent.Width);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = (double.IsNaN(Canvas.GetLeft(child)) ? 0 : Canvas.GetLeft(child)) -(double.IsNaN(parent.Width)?parent.ActualWidth : parent.Width);
                                            }
                                        }
                                        else
                                        {
                                            if (index == 0)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                            }
                                            else if (index == 1)
                                            {
                                                (key as EasingDoubleKeyFrame).Value = double.IsNaN(Canvas.GetTop(uiControl)) ? 0 : Canvas.GetTop(uiControl);
                                            }
                                        }
                                        #endregion
                                    }
                                    break;
                                // Diagonal and any other directions leave the frames at the values
                                // the storyboard was loaded with.
                                default:
                                    break;
                            }
                        }
                       
                        
                    }
                }
               
            }
        }
        /// <summary>
        /// Steps are skipped when the base leaves no element. The frame values are computed from
        /// the element's position before RestoreControlState runs.
        /// </summary>
        internal override void PrepareAnimation(DependencyObject containerControl)
        {
            base.PrepareAnimation(containerControl);
            if (_uiControl != null)
            {
                SetParameters(containerControl, _uiControl);
                RestoreControlState();
                // Setting the target on the storyboard lets its child timelines that have no
                // target of their own animate this element.
                Storyboard.SetTarget(_animationStoryboard, _uiControl);
            }
        }
    }
}
