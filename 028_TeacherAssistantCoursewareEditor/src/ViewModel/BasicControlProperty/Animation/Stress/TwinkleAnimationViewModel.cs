/*
 * Narrows the shared button list to the emphasis buttons that are enabled for the current designer
 * item. It marks the one whose text equals the current animation name as selected.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Stress
{
    /// <summary>
    /// 强调-闪烁 ViewModel 
    /// </summary>
    public class TwinkleAnimationViewModel : AnimationBaseViewModel
    {
        #region 构造函数

        public TwinkleAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
        {
            
        }
        #endregion
        #region 基类成员
        /// <summary>
        /// 初始化强调效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            // The base call fills AniButtonList; the loop below only filters it and chooses one
            // entry.
            base.InitButtonList();

            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Stress)
                {
                    AniButtonList.RemoveAt(i);
                    // Stepping back after a removal makes the next pass test the button that slid
                    // into slot i, so none are skipped.
                    i = i - 1;
                }
                else
                {
                    // Tested only for Stress buttons; a control that is not a DesignerItem is
                    // passed as null.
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
