/*
 * Trims the shared animation button list to the exit buttons that the current designer item may
 * use. It also marks the button whose text equals the current animation name as selected.
 */
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-消失 ViewModel 
    /// </summary>
    public class FadeOutAnimationViewModel : AnimationBaseViewModel 
    {
        #region 构造函数

        public FadeOutAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase):base(aniBase)
        {
            
        }
        #endregion

        #region 基类成员
        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            // The base call fills AniButtonList; the loop below only removes entries from it and
            // picks a selection.
            base.InitButtonList();

            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    // Stepping back one keeps the button that slid into slot i from being skipped.
                    // For example, removing index 0 of three moves the old index 1 down to 0,
                    // which the next pass then checks.
                    i = i - 1;
                }
                else
                {
                    // The control is cast with as, so a control that is not a DesignerItem is
                    // passed as null.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as DesignerItem); //检查对象类型是否被禁用
                    if (!AniButtonList[i].IsEnable) //被禁用则从列表中移除
                    {
                        AniButtonList.RemoveAt(i);
                        i = i - 1;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }

        #endregion
    }
}
