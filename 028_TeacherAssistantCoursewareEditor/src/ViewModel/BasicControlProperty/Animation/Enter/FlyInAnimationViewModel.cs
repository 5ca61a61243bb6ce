/*
 * Binds a fly-in entrance animation's direction to an eight-entry option list in the property grid
 * and copies a chosen direction to the animation and to every child animation it holds. InitField
 * builds the list and preselects the entry matching the animation's EightDirEffectOption. The
 * option setter writes the pick back and recomputes the index; the index setter only moves the
 * option field. The attached animation and each of its children are cast to FlyInAnimation, so all
 * of them have to be of that type when a direction is set. InitButtonList keeps only enabled Enter
 * buttons.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Enter
{
    public class FlyInAnimationViewModel : AnimationBaseViewModel//飞入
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
                // With no animation or a null value only the field is stored and announced;
                // neither the animation, its children nor the index change.
                if (_aniBase != null && value != null)
                {
                    ((FlyInAnimation)_aniBase).EightDirEffectOption.EightDirEnum = (EightDirectionEnum)_selectedSubEffectOption.Value;
                    // The index comes from comparing the ToString() of the enum values, and the
                    // last match wins; LeftBottom, for example, gives index 2.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }
                    // Each child gets the same direction, so a grouped fly-in moves all its parts
                    // one way; a child that is not a FlyInAnimation makes this cast throw.
                    _aniBase.ChildAnimationList.ForEach(t =>
                    {
                        ((FlyInAnimation)t).EightDirEffectOption.EightDirEnum = (EightDirectionEnum)_selectedSubEffectOption.Value;
                    });
                }
                // Only the option change is announced; the index recomputed above is not.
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
                // list directly and has to lie between 0 and 7.
                if (_aniBase != null && value > -1)
                {
                    // Setting the field instead of the option property means a pick by index
                    // reaches neither the animation nor its children.
                    this._selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }

        public FlyInAnimationViewModel(AnimationBase aniBase)
            : base(aniBase)
        {
        }

        protected override void InitField()
        {
            // The option list is built after the base initialisation so that preselection can read
            // the attached animation.
            base.InitField();
            CreateEffectOptionList();
        }

        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Stepping i back after a removal keeps the button that slid into slot i from being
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
                        // With several enabled buttons matching AnimationName, the last in list
                        // order is selected.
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
            // The order of the eight entries fixes the indexes, from Bottom at 0 through Top at 7.
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自底部", Value = EightDirectionEnum.Bottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自左侧", Value = EightDirectionEnum.Left });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自左下部", Value = EightDirectionEnum.LeftBottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自左上部", Value = EightDirectionEnum.LeftTop });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自右侧", Value = EightDirectionEnum.Right });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自右下部", Value = EightDirectionEnum.RightBottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自右上部", Value = EightDirectionEnum.RightTop });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel() { Name = "自顶部", Value = EightDirectionEnum.Top });
            if (_aniBase != null)
            {
                foreach (AnimationSubEffectOptionViewModel sModel in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    // If the animation's direction matches none of the eight values, nothing is
                    // preselected.
                    if ((EightDirectionEnum)sModel.Value == ((FlyInAnimation)_aniBase).EightDirEffectOption.EightDirEnum)
                    {
                        // Going through the index property fills the option field without running
                        // the option setter, so setup writes nothing to the animation or its
                        // children.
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
