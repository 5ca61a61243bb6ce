/*
 * Leaves only the exit buttons that the current designer item allows in AniButtonList. It marks
 * the one named like the current animation as selected.
 */
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-向上浮出 ViewModel 
    /// </summary>
    public class FloatOutUpAnimationViewModel : AnimationBaseViewModel
    {
        #region 构造函数

        public FloatOutUpAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
        {
            
        }
        #endregion

        #region 基类成员

        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            // The list built by the base is pruned in place rather than rebuilt.
            base.InitButtonList();

            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    // The index goes back one because RemoveAt shifts later buttons left. Without
                    // it, every button after a removed one would go unchecked.
                    i = i - 1;
                }
                else
                {
                    // Only exit buttons reach this check, and a control that is not a DesignerItem
                    // is passed as null.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as DesignerItem); //检查对象类型是否被禁用
                    if (!AniButtonList[i].IsEnable) //被禁用则从列表中移除
                    {
                        AniButtonList.RemoveAt(i);
                        i = i - 1;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // With duplicate texts, the last match remains selected.
                        SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }
        #endregion
    }
}
