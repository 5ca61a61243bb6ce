/*
 * Shows a float-in-down entrance animation in the property grid with no effect options of its own.
 * It only narrows the inherited button list to enabled Enter buttons and selects the one whose
 * text equals AnimationName.
 */
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class FloatInDownAnimationViewModel : AnimationBaseViewModel//下浮
    {
        public FloatInDownAnimationViewModel(AnimationBase aniBase)
            : base(aniBase)
        {
        }

        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Each removal is followed by i-- because the next button slides into slot i and would
            // otherwise be skipped by the increment.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Enter)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Buttons that turn out disabled for the attached designer item are removed as
                    // well; the as-cast gives null when UiControl is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as CoursewareEditor.Core.DesignerItem);
                    if (!AniButtonList[i].IsEnable)
                    {
                        AniButtonList.RemoveAt(i);
                        i--;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // With several enabled buttons named like AnimationName, the last one in
                        // list order is selected.
                        this.SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }
    }
}
