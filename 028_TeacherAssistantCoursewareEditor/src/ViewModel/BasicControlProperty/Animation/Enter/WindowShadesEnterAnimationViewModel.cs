/*
 * Lets the property grid choose whether a window-shades entrance animation runs horizontally or
 * vertically, by binding a two-entry list to the animation's WinShadesOption.HvEnum. InitField
 * builds the list and preselects the entry matching the current orientation. The option setter
 * writes the pick back and recomputes the index; the index setter only moves the option field.
 * Both share _selectedSubEffectOption and _selectedSubEffectOptionIndex and read the list at
 * _aniEffOptionVmList[0]. The attached animation is cast to WindowShadesEnterAnimation, and
 * InitButtonList keeps only enabled Enter buttons.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class WindowShadesEnterAnimationViewModel : AnimationBaseViewModel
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
                // With no animation or a null value the field is stored and announced, but HvEnum
                // and the index stay unchanged.
                if (_aniBase != null && value != null)
                {
                    ((WindowShadesEnterAnimation)_aniBase).WinShadesOption.HvEnum = (HorVerEnum)_selectedSubEffectOption.Value;
                    // The index is found by comparing the ToString() of the enum values, and the
                    // last match wins; Vertical, for example, gives index 1.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }
                }
                // Only the option change is announced; the index updated above raises no
                // notification.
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
                // two-entry list directly and has to be 0 or 1.
                if (_aniBase != null && value > -1)
                {
                    // Setting the field instead of the option property means a pick by index does
                    // not change HvEnum on the animation.
                    this._selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }

        public WindowShadesEnterAnimationViewModel(AnimationBase aniBase)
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
            // Decrementing i after a removal keeps the button that slid into slot i from being
            // skipped.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Enter)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
                    // A button disabled for the attached designer item is removed too; the as-cast
                    // gives null when UiControl is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as CoursewareEditor.Core.DesignerItem);
                    if (!AniButtonList[i].IsEnable)
                    {
                        AniButtonList.RemoveAt(i);
                        i--;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // With several enabled buttons matching AnimationName, the last one in
                        // list order is selected.
                        this.SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }

        #region ViewModel逻辑
        /// <summary>
        /// 初始化
        /// </summary>
        private void CreateEffectOptionList()
        {
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            // Entry order fixes the indexes: Horizontal is 0 and Vertical is 1.
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "水平", Value = HorVerEnum.Horizontal });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "垂直", Value = HorVerEnum.Vertical });
            if (_aniBase != null)
            {
                foreach (AnimationSubEffectOptionViewModel sModel in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    // If the animation's orientation matches neither value, nothing is
                    // preselected.
                    if ((HorVerEnum)sModel.Value == ((WindowShadesEnterAnimation)_aniBase).WinShadesOption.HvEnum)
                    {
                        // Going through the index property fills the option field without running
                        // the option setter, so setup does not write HvEnum back.
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(sModel);
                        _selectedSubEffectOption = sModel;
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
