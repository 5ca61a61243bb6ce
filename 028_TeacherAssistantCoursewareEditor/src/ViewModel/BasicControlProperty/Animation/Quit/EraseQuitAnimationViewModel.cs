/*
 * Exposes an erase exit animation's direction as a four-entry option list for the property grid
 * and keeps the animation's EraseEffOutOption in step with the chosen entry. InitField builds the
 * list and preselects the entry matching the current FourDir. The option setter writes a pick back
 * and recomputes the index, while the index setter only moves the option field. Both share
 * _selectedSubEffectOption and _selectedSubEffectOptionIndex and read the list at
 * _aniEffOptionVmList[0]. Unlike the entrance view models, InitButtonList keeps only enabled Quit
 * buttons and selects the one whose text equals AnimationName.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    public class EraseQuitAnimationViewModel : AnimationBaseViewModel//擦除
    {
        public override AnimationSubEffectOptionViewModel SelectedSubEffectOption
        {
            get
            {
                return _selectedSubEffectOption;
            }
            set
            {
                _selectedSubEffectOption = value;
                // With no animation or a null value the field is stored and announced, but FourDir
                // and the index stay as they were.
                if (_aniBase != null && value != null)
                {
                    ((EraseQuitAnimation)_aniBase).EraseEffOutOption.FourDir = (FourDirectionForOutEnum)_selectedSubEffectOption.Value;
                    // The index is found by comparing the ToString() of the enum values, and the
                    // last match wins; ToRight, for example, gives index 2.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }

                }
                // Only the option change is announced, not the index recomputed above.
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
                // An index of -1 or less keeps the previous option; any other value indexes the
                // four-entry list directly and has to lie between 0 and 3.
                if (_aniBase != null && value > -1)
                {
                    // Setting the field instead of the option property means a pick by index does
                    // not change FourDir on the animation.
                    this._selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }

        public EraseQuitAnimationViewModel(AnimationBase aniBase)
            : base(aniBase)
        {
        }

        protected override void InitField()
        {
            base.InitField();
            // The option list is built after the base initialisation so that preselection can read
            // the attached animation.
            CreateEffectOptionList();
        }

        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Stepping i back after a removal keeps the next button from being skipped: for [Quit
            // A, Enter B, Quit C], B is removed at i = 1, i drops to 0, and the increment brings
            // it back to 1, which now holds C.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Each Quit button checks itself against the attached designer item; the
                    // as-cast gives null when UiControl is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as CoursewareEditor.Core.DesignerItem);
                    if (!AniButtonList[i].IsEnable)
                    {
                        AniButtonList.RemoveAt(i);
                        i--;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // If several enabled buttons match AnimationName, the last in list order
                        // is selected.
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
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            // The order of the four entries fixes each direction's index, from ToBottom at 0 to
            // ToTop at 3.
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "到底部", Value = FourDirectionForOutEnum.ToBottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "到左侧", Value = FourDirectionForOutEnum.ToLeft });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "到右侧", Value = FourDirectionForOutEnum.ToRight });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "到顶部", Value = FourDirectionForOutEnum.ToTop });
            if (_aniBase != null)
            {
                foreach (AnimationSubEffectOptionViewModel sModel in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    // If the animation's FourDir matches none of the four values, the loop ends
                    // with no selection.
                    if ((FourDirectionForOutEnum)sModel.Value == ((EraseQuitAnimation)_aniBase).EraseEffOutOption.FourDir)
                    {
                        // Selecting through the index property fills the option field without
                        // running the option setter, so setup does not rewrite the animation's
                        // FourDir.
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(sModel);
                        _selectedSubEffectOption = sModel;
                        break;
                    }
                }
            }
        }
    }
}
