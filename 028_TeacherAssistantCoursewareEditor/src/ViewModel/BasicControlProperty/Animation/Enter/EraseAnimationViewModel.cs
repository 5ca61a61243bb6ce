/*
 * Exposes an erase entrance animation's direction as a four-entry option list for the property
 * grid and keeps the animation's EraseEffOption in step with the chosen entry. InitField builds
 * the list through CreateEffectOptionList and preselects the entry that matches the animation's
 * current FourDir. SelectedSubEffectOption writes a pick back to the animation and recomputes the
 * index, while SelectedSubEffectOptionIndex only moves the selected option field. Both setters
 * share _selectedSubEffectOption and _selectedSubEffectOptionIndex and read the list at
 * _aniEffOptionVmList[0], so that list must exist before either runs with an animation attached.
 * InitButtonList trims the inherited buttons to enabled Enter buttons.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class EraseAnimationViewModel : AnimationBaseViewModel//擦除
    {
        public override AnimationSubEffectOptionViewModel SelectedSubEffectOption
        {
            get
            {
                return _selectedSubEffectOption;
            }
            set
            {
                // With no animation or a null value the field is still stored and announced, but
                // the animation and the index are left as they were.
                _selectedSubEffectOption = value;
                // The option's Value has to be a FourDirectionEnum, because it is cast straight
                // into EraseEffOption.FourDir before the index search below.
                if (_aniBase != null && value != null)
                {
                    ((EraseAnimation)_aniBase).EraseEffOption.FourDir = (FourDirectionEnum)_selectedSubEffectOption.Value;
                    // The index is found by comparing ToString() of the enum values, so the last
                    // matching entry wins. For example, FromLeft gives index 1.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }

                }
                // Only the option change is announced; the index recomputed above raises no
                // notification of its own.
                Notify("SelectedSubEffectOption");
            }
        }

        public override int SelectedSubEffectOptionIndex
        {
            get
            {
                return _selectedSubEffectOptionIndex;
            }
            set
            {
                _selectedSubEffectOptionIndex = value;
                // An index of -1 or less is stored but keeps the previous option; any other value
                // indexes the option list directly, so it has to lie within the four entries.
                if (_aniBase != null && value > -1)
                {
                    // Writes the field rather than the SelectedSubEffectOption property, so
                    // choosing by index does not push the direction into EraseEffOption.
                    this._selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }

        public EraseAnimationViewModel(AnimationBase aniBase)
            : base(aniBase)
        {
        }

        protected override void InitField()
        {
            // The base initialisation runs first, then the option list is built and preselected
            // from the animation's current direction.
            base.InitField();
            CreateEffectOptionList();
        }

        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Stepping i back after a removal keeps the next button from being skipped: for [Enter
            // A, Quit B, Enter C], B is removed at i = 1, i drops to 0, and the loop increment
            // brings it back to 1, which now holds C.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Enter)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Each Enter button checks itself against the designer item the animation is
                    // attached to; the as-cast gives null when UiControl is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as CoursewareEditor.Core.DesignerItem);
                    if (!AniButtonList[i].IsEnable)
                    {
                        AniButtonList.RemoveAt(i);
                        i--;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // If several enabled buttons carry the same text as AnimationName, the
                        // last one in list order ends up selected.
                        this.SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        private void CreateEffectOptionList()
        {
            // The order of the four entries fixes each direction's index, from FromBottom at 0 to
            // FromTop at 3.
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自底部", Value = FourDirectionEnum.FromBottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自左侧", Value = FourDirectionEnum.FromLeft });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自右侧", Value = FourDirectionEnum.FromRight });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自顶部", Value = FourDirectionEnum.FromTop });
            // Without an animation nothing is preselected and both selection fields keep their
            // initial values.
            if (_aniBase != null)
            {
                foreach (AnimationSubEffectOptionViewModel sModel in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    // If the animation's FourDir matches none of the four values, the loop ends
                    // with no selection.
                    if ((FourDirectionEnum)sModel.Value == ((EraseAnimation)_aniBase).EraseEffOption.FourDir)
                    {
                        // Going through the index property fills the option field and announces
                        // the index without calling the option setter, so setup does not rewrite
                        // the animation's FourDir.
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(sModel);
                        _selectedSubEffectOption = sModel;
                        break;
                    }
                }
            }
        }
    }
}
