/*
 * Shows a rise entrance animation in the property grid with no effect options of its own. It only
 * narrows the inherited button list to enabled Enter buttons and selects the one whose text equals
 * AnimationName.
 */
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class RiseAnimationViewModel : AnimationBaseViewModel//浮入
    {
        public RiseAnimationViewModel(AnimationBase aniBase)
            : base(aniBase)
        {
        }

        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Each RemoveAt is paired with i-- so that the button shifted into slot i is examined
            // on the next pass rather than skipped.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Enter)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Buttons found disabled for the attached designer item are dropped as well;
                    // the as-cast gives null when UiControl is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as CoursewareEditor.Core.DesignerItem);
                    if (!AniButtonList[i].IsEnable)
                    {
                        AniButtonList.RemoveAt(i);
                        i--;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // When more than one enabled button matches AnimationName, the last in
                        // list order is selected.
                        this.SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }
    }
}
