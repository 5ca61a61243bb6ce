/*
 * Shows a fade-in entrance animation in the property grid with no effect options of its own. Its
 * only change is to narrow the inherited animation button list to enabled Enter buttons and select
 * the one whose text equals AnimationName.
 */
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class FadeInAnimationViewModel : AnimationBaseViewModel//渐显
    {
        public FadeInAnimationViewModel(AnimationBase aniBase)
            : base(aniBase)
        {
        }

        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Stepping i back after each removal keeps the button that shifted into slot i from
            // being skipped.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Enter)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
                    // A button disabled for the attached designer item is dropped here as well;
                    // the as-cast gives null when UiControl is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as CoursewareEditor.Core.DesignerItem);
                    if (!AniButtonList[i].IsEnable)
                    {
                        AniButtonList.RemoveAt(i);
                        i--;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // When several enabled buttons match AnimationName, the last one in list
                        // order is selected.
                        this.SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }
    }
}
