using System.Collections.Generic;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Enter
{
    /// <summary>
    /// 入场动画按钮：无
    /// </summary>
    public class EmptyEnterAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public EmptyEnterAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "无";
        }
    }

    /// <summary>
    /// 入场动画按钮：擦除
    /// </summary>
    public class EraseAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public EraseAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "擦除";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new EraseAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：淡入
    /// </summary>
    public class FadeInAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FadeInAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "淡入";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FadeInAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：飞入
    /// </summary>
    public class FlyInAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FlyInAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "飞入";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FlyInAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：缩放
    /// </summary>
    public class FadeInZoomInAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FadeInZoomInAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "缩放";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new Core.AnimationLib.Animation.Page.PageZoomAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：上升
    /// </summary>
    public class FloatInUpAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FloatInUpAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "上升";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FloatInUpAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：下降
    /// </summary>
    public class FloatInDownAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FloatInDownAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "下降";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FloatInDownAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：升起
    /// </summary>
    public class RiseAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public RiseAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "升起";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new RiseAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：字幕式
    /// </summary>
    public class SubtitleInAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public SubtitleInAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "字幕式";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new SubtitleInAnimation(ctrl);
        }
    }

    /// <summary>
    /// 入场动画按钮：百叶窗
    /// </summary>
    public class WindowShadesEnterAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public WindowShadesEnterAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Enter;
            Text = "百叶窗";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new WindowShadesEnterAnimation(ctrl);
        }
    }
}
