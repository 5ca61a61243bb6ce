/*
 * Filters the shared animation button list to the emphasis buttons that the current designer item
 * allows. It selects the one whose text equals the current animation name.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Stress
{
    /// <summary>
    /// 强调-互补色 ViewModel 
    /// </summary>
    public class ComplementaryColourAnimationViewModel : AnimationBaseViewModel
    {
        #region 构造函数

        public ComplementaryColourAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
        {
            
        }
        #endregion
        #region 基类成员
        /// <summary>
        /// 初始化强调效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            // The base call fills AniButtonList; the loop keeps only Stress buttons.
            base.InitButtonList();

            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Stress)
                {
                    AniButtonList.RemoveAt(i);
                    // Stepping back after RemoveAt lets the next pass see the button that shifted
                    // into slot i; for example, removing index 1 moves index 2 down to 1.
                    i = i - 1;
                }
                else
                {
                    // Only emphasis buttons are tested, and a control that is not a DesignerItem
                    // is passed as null.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as DesignerItem); //检查对象类型是否被禁用
                    if (!AniButtonList[i].IsEnable) //被禁用则从列表中移除
                    {
                        AniButtonList.RemoveAt(i);
                        i = i - 1;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // Repeated texts leave the last match selected.
                        SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }
        #endregion
    }
}
