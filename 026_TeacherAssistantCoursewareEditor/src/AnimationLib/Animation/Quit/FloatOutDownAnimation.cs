/*
 * Moves the element down instead of up as it exits, reusing FloatOutUpAnimation's storyboard name,
 * bindings and control methods. Only InitField changes: its FloatOption of Down makes the
 * inherited SetParameters set the end value 30 units below the start.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit
{
    /// <summary>
    /// 下降
    /// </summary>
    public class FloatOutDownAnimation : FloatOutUpAnimation
    {
        #region Constructor
        public FloatOutDownAnimation()
        {

        }

        public FloatOutDownAnimation(UIElement uiElement)
            : base(uiElement)
        {
             
        }

        /// <summary>
        /// 序列化成XML
        /// </summary>
        /// <returns></returns>
        public override string SerializeToXml()
        {
            return AnimationSerializeHelper.SerializeDataContractToXml(this, typeof(FloatOutDownAnimation));
        }
        #endregion

        #region Method
        protected override void InitField()
        {
            // The base call sets the Up defaults first, and the assignments below overwrite them,
            // so the base call has to come before them.
            base.InitField();
            //动画显示名称
            _name = "下降";

            //动画故事板KEY值
            _storyboardName = "FloatOutStoryBoard";

            //动画类型
            _aniType = AnimatioanEnum.AnimationType.Quit;

            //触发方式
            _animationStartType = AnimatioanEnum.StartType.Click;

            //飘动起点值
            _topKeyFrameStartValue = 0;

            //飘动终点值
            _topKeyFrameEndValue = 0;

            //效果参数
            _floatEffOption = new FloatEffectOption() { FloatOption = FloatOptionEnum.Down };//下降效果参数

            _typeName = typeof(FloatOutDownAnimation).ToString();

          
        }

        #endregion //Method
    }
}
