/*
 * Reuses the subtitle entrance effect as an exit. InitField points it at the same fly-in
 * storyboard with the Top direction and marks the saved position as unrecorded with NaN. When the
 * storyboard completes or is stopped, RestoreControlState writes any recorded left and top back
 * into the item's arrangement model and hides the item. Removal shows it again, and playback and
 * skipping are left to the base class.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using System.Xml.Serialization;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    public class SubtitleOutAnimation : SubtitleInAnimation
    {
        public SubtitleOutAnimation()
            : base()
        { }
        public SubtitleOutAnimation(UIElement uiElement)
            : base(uiElement)
        { }

        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(SubtitleOutAnimation));
        }

        protected override void InitField()
        {
            base.InitField();

            _name = "字幕式";

            _storyboardName = "FlyInStoryBoard";
            _aniType = AnimatioanEnum.AnimationType.Quit;
            _animationStartType = AnimatioanEnum.StartType.Click;
            _eightDirEffectOption = new TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.EightDirectionEffectOption();
            _eightDirEffectOption.EightDirEnum = TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions.EightDirectionEnum.Top;
            // NaN means no position has been saved yet; RestoreControlState skips a coordinate
            // while it is NaN.
            _uiControlOldLeft = double.NaN;
            _uiControlOldTop = double.NaN;


            _typeName = typeof(SubtitleOutAnimation).ToString();
        }
        protected override void _animationStoryboard_Completed(object sender, EventArgs e)
        {
            RestoreControlState();
            base._animationStoryboard_Completed(sender, e);
        }
        /// <summary>
        /// Only a DesignerItem is restored. Its model location gets back the saved coordinates
        /// before the item is hidden; a saved left of 120 becomes LocationX 120.
        /// </summary>
        protected override void RestoreControlState()
        {
            DesignerItem designerItem = _uiControl as DesignerItem;
            if (designerItem != null)
            {
                if (!Double.IsNaN(_uiControlOldLeft))
                {
                    designerItem.ItemArrangementModel.LocationX = _uiControlOldLeft;
                }

                if (!Double.IsNaN(_uiControlOldTop))
                {
                    designerItem.ItemArrangementModel.LocationY = _uiControlOldTop;

                }
                designerItem.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// An exit effect starts from a visible control.
        /// </summary>
        internal override void SetInitialState(DependencyObject containerControl)
        {
            base.SetInitialState(containerControl);
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
            }
        }

        internal override void BeginStoryboard()
        {
            base.BeginStoryboard();
        }

        internal override void SkipToFill()
        {
            base.SkipToFill();
        }

        internal override void StopStoryboard()
        {
            base.StopStoryboard();
            RestoreControlState();
        }

        /// <summary>
        /// After the base removal, the control is made visible again.
        /// </summary>
        internal override void RemoveStoryboard()
        {
            base.RemoveStoryboard();
            if (_uiControl != null)
            {
                _uiControl.Visibility = Visibility.Visible;
            }
        }
    }
}
