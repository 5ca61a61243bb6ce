/*
 * Lets the property grid choose whether a fade-and-zoom entrance animation scales about the object
 * itself or about the courseware page, by binding a two-entry list to FadeZoomOption.ZoomCenter.
 * InitField builds the list and preselects the entry matching the animation's current centre. The
 * option setter writes the choice back and recomputes the index, while the index setter only moves
 * the option field. The animation is cast to PageZoomAnimation in the option setter and in
 * CreateEffectOptionList, so it has to be that type whenever one is attached. InitButtonList keeps
 * only enabled Enter buttons.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Page;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class FadeInZoomInAnimationViewModel : AnimationBaseViewModel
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
                // With no animation or a null value the option field is stored and announced, but
                // ZoomCenter and the index stay unchanged.
                if (_aniBase != null && value != null)
                {
                    ((PageZoomAnimation)_aniBase).FadeZoomOption.ZoomCenter = (ZoomCenterEnum)_selectedSubEffectOption.Value;
                    // The index is found by comparing the ToString() of the enum values, and the
                    // last match wins; Parent, for example, gives index 1.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }

                }
                // Only the option change is announced, not the index updated above.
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
                    // not change ZoomCenter on the animation.
                    this._selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }

        public FadeInZoomInAnimationViewModel(CoursewareEditor.Core.AnimationLib.Animation.AnimationBase aniBase)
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
            // After a removal i is stepped back so that the button moved into slot i is still
            // examined.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButtonBaseViewModel.AnimationButtonType.Enter)
                {
                    AniButtonList.RemoveAt(i);
                    i--;
                }
                else
                {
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
        #region ViewModel逻辑
        /// <summary>
        /// 初始化
        /// </summary>
        private void CreateEffectOptionList()
        {
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            // Entry order fixes the indexes: Self is 0 and Parent is 1.
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "以对象为中心", Value = ZoomCenterEnum.Self });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "以课件页为中心", Value = ZoomCenterEnum.Parent });
            if (_aniBase != null)
            {
                foreach (AnimationSubEffectOptionViewModel sModel in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    // If the animation's centre matches neither value, nothing is preselected.
                    if ((ZoomCenterEnum)sModel.Value == ((PageZoomAnimation)_aniBase).FadeZoomOption.ZoomCenter)
                    {
                        // Selecting through the index property fills the option field without
                        // running the option setter, so setup does not write ZoomCenter back.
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
