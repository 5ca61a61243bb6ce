/*
 * Binds a subtitle fly-in entrance animation's direction to a four-entry option list and copies a
 * chosen direction to the animation and to every child animation. The list holds only Bottom,
 * Left, Right and Top of the eight-direction enum. InitField builds it and preselects the entry
 * matching the animation's EightDirEffectOption. The option setter writes the pick back and
 * recomputes the index; the index setter only moves the option field. The animation and each child
 * are cast to SubtitleInAnimation, so all of them have to be that type when a direction is set.
 * InitButtonList keeps only enabled Enter buttons.
 */
using System;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class SubtitleInAnimationViewModel : AnimationBaseViewModel//字幕飞入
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
                // With no animation or a null value only the field is stored and announced; the
                // animation, its children and the index stay as they were.
                if (_aniBase != null && value != null)
                {
                    ((SubtitleInAnimation)_aniBase).EightDirEffectOption.EightDirEnum = (EightDirectionEnum)_selectedSubEffectOption.Value;
                    // The index comes from comparing the ToString() of the enum values, and the
                    // last match wins; Right, for example, gives index 2.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }
                    // Every child receives the same direction as the parent; a child that is not a
                    // SubtitleInAnimation makes this cast throw.
                    _aniBase.ChildAnimationList.ForEach(t =>
                    {
                        ((SubtitleInAnimation)t).EightDirEffectOption.EightDirEnum = (EightDirectionEnum)_selectedSubEffectOption.Value;
                    });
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
                // four-entry list directly and has to lie between 0 and 3.
                if (_aniBase != null && value > -1)
                {
                    // Setting the field instead of the option property means a pick by index
                    // reaches neither the animation nor its children.
                    this._selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }

        public SubtitleInAnimationViewModel(AnimationBase aniBase)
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
            // After each removal i steps back so that the button moved into slot i is still
            // checked.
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
            // Only four of the eight directions are offered, indexed 0 to 3 in this order.
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自底部", Value = EightDirectionEnum.Bottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自左侧", Value = EightDirectionEnum.Left });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自右侧", Value = EightDirectionEnum.Right });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自顶部", Value = EightDirectionEnum.Top });
            if (_aniBase != null)
            {
                foreach (AnimationSubEffectOptionViewModel sModel in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    // An animation set to a diagonal direction matches none of the four entries,
                    // so nothing is preselected.
                    if ((EightDirectionEnum)sModel.Value == ((SubtitleInAnimation)_aniBase).EightDirEffectOption.EightDirEnum)
                    {
                        // Selecting through the index property fills the option field without
                        // running the option setter, so setup writes nothing back to the animation
                        // or its children.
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
