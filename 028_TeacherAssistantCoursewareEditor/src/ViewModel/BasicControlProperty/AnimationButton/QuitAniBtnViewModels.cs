using System.Collections.Generic;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.Model;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Quit
{
    /// <summary>
    /// 退场动画按钮：无
    /// </summary>
    public class EmptyQuitAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public EmptyQuitAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "无";
        }
    }

    /// <summary>
    /// 退场动画按钮：擦除
    /// </summary>
    public class EraseQuitAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public EraseQuitAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "擦除";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new EraseQuitAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：淡出
    /// </summary>
    public class FadeOutAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FadeOutAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "淡出";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FadeOutAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：飞出
    /// </summary>
    public class FlyOutAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FlyOutAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "飞出";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FlyOutAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：缩放
    /// </summary>
    public class FadeOutZoomOutAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FadeOutZoomOutAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "缩放";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FadeOutZoomOutAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：上升
    /// </summary>
    public class FloatOutUpAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FloatOutUpAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "上升";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FloatOutUpAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：下降
    /// </summary>
    public class FloatOutDownAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public FloatOutDownAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "下降";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new FloatOutDownAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：下沉
    /// </summary>
    public class SinkAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public SinkAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "下沉";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new SinkAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：字幕式
    /// </summary>
    public class SubtitleOutAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public SubtitleOutAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "字幕式";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new SubtitleOutAnimation(ctrl);
        }
    }

    /// <summary>
    /// 退场动画按钮：百叶窗
    /// </summary>
    public class WindowShadesQuitAniBtnViewModel : AnimationButtonBaseViewModel
    {
        public WindowShadesQuitAniBtnViewModel()
        {
            ButtonType = AnimationButtonType.Quit;
            Text = "百叶窗";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return new WindowShadesQuitAnimation(ctrl);
        }
    }
}
