using System;
using System.Collections.Generic;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Page;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton.Page
{
    /// <summary>
    /// 页切换动画按钮：选中时把当前页的切换动画换成此效果，记入撤销
    /// </summary>
    public class PageAniBtnViewModelBase : AnimationButtonBaseViewModel
    {
        public PageAniBtnViewModelBase()
        {
            ButtonType = AnimationButtonType.Page;
        }

        /// <summary>
        /// 新建的切换动画为1秒、单击开始
        /// </summary>
        protected AnimationBase InitPageAnimation(AnimationBase ani)
        {
            ani.Duration = new TimeSpan(0, 0, 1);
            ani.Delay = new TimeSpan(0, 0, 0);
            ani.AnimationStartType = AnimatioanEnum.StartType.Click;
            return ani;
        }

        protected override void CreateAnimationCommandExecute(object obj)
        {
            NewPageAnimation pageCtrl = AniCtrl as NewPageAnimation;
            if (pageCtrl == null || pageCtrl.VM == null || pageCtrl.VM.Course == null)
            {
                return;
            }
            DesignerCanvas canvas = pageCtrl.VM.Course.CurrentPage.DesingerCanvas;
            AnimationBase oldAni = canvas.AniManager.PageAnimation;
            AnimationBase newAni = GetAnimation(canvas);
            canvas.AniManager.PageAnimation = newAni;
            canvas.UndoRedo.InsertObjectforUndoRedo(new List<ChangeRepresentationObject>
            {
                canvas.UndoRedo.PushInUndoForPageAnimation(oldAni, newAni)
            });
            canvas.IsChanged = true;
            pageCtrl.VM.UpdateProperty();
        }
    }

    public class EmptyPageAniBtnViewModel : PageAniBtnViewModelBase
    {
        public EmptyPageAniBtnViewModel()
        {
            Text = "无";
        }
    }

    public class FadeInPageAniBtnViewModel : PageAniBtnViewModelBase
    {
        public FadeInPageAniBtnViewModel()
        {
            Text = "淡入";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return InitPageAnimation(new FadeInAnimation(ctrl));
        }
    }

    public class ZoomPageAniBtnViewModel : PageAniBtnViewModelBase
    {
        public ZoomPageAniBtnViewModel()
        {
            Text = "缩放";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return InitPageAnimation(new PageZoomAnimation(ctrl));
        }
    }

    public class PushOnPageAniBtnViewModel : PageAniBtnViewModelBase
    {
        public PushOnPageAniBtnViewModel()
        {
            Text = "推进";
        }

        public override AnimationBase GetAnimation(UIElement ctrl)
        {
            return InitPageAnimation(new PagePushOnAnimation(ctrl));
        }
    }
}
