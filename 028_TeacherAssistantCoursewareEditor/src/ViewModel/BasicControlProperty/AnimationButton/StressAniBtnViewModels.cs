using System.Collections.Generic;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Stress;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Stress
{
    /// <summary>
    /// 强调动画按钮：无
    /// </summary>
    public class EmptyStressAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public EmptyStressAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Stress;
            Text = "无";
        }
    }

    /// <summary>
    /// 强调动画按钮：淡入淡出
    /// </summary>
    public class FadeAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FadeAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Stress;
            Text = "淡入淡出";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FadeAnimation(ctrl);
        }
    }

    /// <summary>
    /// 强调动画按钮：闪烁
    /// </summary>
    public class TwinkleAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public TwinkleAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Stress;
            Text = "闪烁";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new TwinkleAnimation(ctrl);
        }
    }

    /// <summary>
    /// 强调动画按钮：补色
    /// </summary>
    public class ComplementaryColourAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public ComplementaryColourAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Stress;
            Text = "补色";
            EnableTypeList = new List<DesignerItemType> { DesignerItemType.Shape, DesignerItemType.Line, DesignerItemType.TextEditor };
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new ComplementaryColourAnimation(ctrl);
        }
    }

    /// <summary>
    /// 强调动画按钮：填充颜色
    /// </summary>
    public class FillColorAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FillColorAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Stress;
            Text = "填充颜色";
            EnableTypeList = new List<DesignerItemType> { DesignerItemType.Shape, DesignerItemType.Line, DesignerItemType.TextEditor };
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FillColorAnimation(ctrl);
        }
    }

    /// <summary>
    /// 强调动画按钮：字体颜色
    /// </summary>
    public class FontColorAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FontColorAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Stress;
            Text = "字体颜色";
            EnableTypeList = new List<DesignerItemType> { DesignerItemType.Shape, DesignerItemType.TextEditor };
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FontColorAnimation(ctrl);
        }
    }
}
