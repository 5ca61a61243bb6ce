using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Enum;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton
{
    /// <summary>
    /// 动画按钮ViewModel：一个动画效果按钮，选中时给所选对象建立（或去掉）该类动画
    /// </summary>
    public class AnimationButtonBaseViewModel : ObservableObject
    {
        public enum AnimationButtonType
        {
            Enter,
            Stress,
            Quit,
            Page
        }

        private string _text;
        private bool _isSelected;
        private bool _isEnable = true;

        /// <summary>
        /// 按钮类型（入场、强调、退场、切换页）
        /// </summary>
        public AnimationButtonType ButtonType { get; protected set; }

        /// <summary>
        /// 效果名，与所建动画的Name相同
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; Notify("Text"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; Notify("IsSelected"); }
        }

        public bool IsEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; Notify("IsEnable"); }
        }

        /// <summary>
        /// 为false时选中按钮只显示当前动画，不建立动画
        /// </summary>
        public bool CanExecuteCteateCommand { get; set; }

        /// <summary>
        /// 按钮所在的动画面板（NewAnimationControl或NewPageAnimation）
        /// </summary>
        public FrameworkElement AniCtrl { get; set; }

        public ICommand CreateAnimationCommand { get; set; }

        /// <summary>
        /// 能用此效果的对象类型，null为所有类型
        /// </summary>
        protected List<DesignerItemType> EnableTypeList { get; set; }

        public AnimationButtonBaseViewModel()
        {
            CanExecuteCteateCommand = true;
            CreateAnimationCommand = new DelegateCommand<object>(CreateAnimationCommandExecute, t => CanExecuteCteateCommand);
        }

        /// <summary>
        /// 为控件新建此按钮的动画，“无”按钮返回null
        /// </summary>
        public virtual AnimationBase GetAnimation(UIElement ctrl)
        {
            return null;
        }

        /// <summary>
        /// 按动画面板中选中的对象检查按钮是否可用
        /// </summary>
        public void CheckDisableTypeList()
        {
            NewAnimationControl aniCtrl = AniCtrl as NewAnimationControl;
            IsEnable = aniCtrl == null || aniCtrl.VM == null || aniCtrl.VM.ControlList.All(t => IsTypeEnable(t));
        }

        /// <summary>
        /// 按一个对象检查按钮是否可用
        /// </summary>
        public void CheckDisableTypeList(DesignerItem item)
        {
            IsEnable = item == null || IsTypeEnable(item);
        }

        private bool IsTypeEnable(DesignerItem item)
        {
            return EnableTypeList == null || EnableTypeList.Contains(item.ChildTypeExtend);
        }

        private AnimatioanEnum.AnimationType AniType
        {
            get
            {
                switch (ButtonType)
                {
                    case AnimationButtonType.Stress:
                        return AnimatioanEnum.AnimationType.Stress;
                    case AnimationButtonType.Quit:
                        return AnimatioanEnum.AnimationType.Quit;
                    default:
                        return AnimatioanEnum.AnimationType.Enter;
                }
            }
        }

        /// <summary>
        /// 给所选每个对象换上此类动画（已有同类动画的在原位替换，“无”则去掉），记入撤销
        /// </summary>
        protected virtual void CreateAnimationCommandExecute(object obj)
        {
            NewAnimationControl aniCtrl = AniCtrl as NewAnimationControl;
            if (aniCtrl == null || aniCtrl.VM == null || aniCtrl.VM.Course == null)
            {
                return;
            }
            NewAnimationControlViewModel vm = aniCtrl.VM;
            DesignerCanvas canvas = vm.Course.CurrentPage.DesingerCanvas;
            List<AnimationBase> aniList = canvas.AniManager.AnimationList;
            List<ChangeRepresentationObject> changeList = new List<ChangeRepresentationObject>();
            foreach (DesignerItem item in vm.ControlList)
            {
                AnimationBase oldAni = aniList.FirstOrDefault(t => t.UiControl == item && t.AniType == AniType);
                AnimationBase newAni = GetAnimation(item);
                if (oldAni != null)
                {
                    int index = aniList.IndexOf(oldAni);
                    if (newAni == null)
                    {
                        aniList.RemoveAt(index);
                    }
                    else
                    {
                        aniList[index] = newAni;
                    }
                    changeList.Add(canvas.UndoRedo.PushInUndoForAnimation(item, oldAni, newAni, false, index));
                }
                else if (newAni != null)
                {
                    aniList.Add(newAni);
                    changeList.Add(canvas.UndoRedo.PushInUndoForAnimation(item, null, newAni, true, aniList.Count - 1));
                }
            }
            if (changeList.Count > 0)
            {
                canvas.UndoRedo.InsertObjectforUndoRedo(changeList);
                canvas.IsChanged = true;
            }
            vm.UpdateProperty(false);
        }
    }
}
