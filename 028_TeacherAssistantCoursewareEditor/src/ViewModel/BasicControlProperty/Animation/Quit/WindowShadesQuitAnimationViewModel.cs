/*
 * Edits the horizontal or vertical orientation of a blinds exit animation and filters its exit
 * buttons. InitField builds one two-entry option group and preselects the entry that matches the
 * animation's HvEnum. Choosing an option writes the orientation back to the animation's
 * WinShadesOption. The index setter only keeps the stored option in step. InitButtonList keeps
 * enabled exit buttons and selects the one named like the animation.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Enter;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-百叶窗 ViewModel 
    /// </summary>
    public class WindowShadesQuitAnimationViewModel : AnimationBaseViewModel 
    {
        #region 构造函数

        public WindowShadesQuitAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
        {
            
        }
        #endregion
        #region 基类成员

        /// <summary>
        /// 初始化特效选项
        /// </summary>
        protected override void InitField()
        {
            base.InitField();
            // The orientation group is added after the base initialisation.
            CreateEffectOptionList();
        }

        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Removal steps back after each RemoveAt so the button that slides into slot i is
            // still checked. With duplicate names, the last match stays selected.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    i = i - 1;
                }
                else
                {
                    // The type check sees only exit buttons and receives null when the cast fails.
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

        #region 额外成员

        /// <summary>
        /// Adds one group, read as index 0 here and in both selection properties, so Horizontal
        /// sits at 0 and Vertical at 1.
        /// </summary>
        private void CreateEffectOptionList()
        {
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "水平", Value = HorVerEnum.Horizontal });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "垂直", Value = HorVerEnum.Vertical });

            if (_aniBase != null)
            {
                // Preselects the entry equal to the animation's orientation; for example, Vertical
                // gives index 1. The field is assigned directly so setup does not write back to
                // the animation. No match leaves nothing chosen.
                foreach (AnimationSubEffectOptionViewModel item in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    if ((HorVerEnum)item.Value == (_aniBase as WindowShadesQuitAnimation).WinShadesOption.HvEnum)
                    {
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(item);
                        _selectedSubEffectOption = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The index setter writes this directly and so bypasses the option setter's write-back.
        /// </summary>
        private AnimationSubEffectOptionViewModel _selectedSubEffectOption;
        /// <summary>
        /// 选中的特效选项
        /// </summary>
        public override AnimationSubEffectOptionViewModel SelectedSubEffectOption
        {
            get { return _selectedSubEffectOption; }
            set
            {
                _selectedSubEffectOption = value;
                // A null option is stored and announced but changes neither the animation nor the
                // index.
                if (_aniBase != null && value != null)
                {
                    (_aniBase as WindowShadesQuitAnimation).WinShadesOption.HvEnum = (HorVerEnum)_selectedSubEffectOption.Value;
                    // Compares enum names as strings to find the index. It sets only the field, so
                    // no index notification is raised.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }
                }
                Notify("SelectedSubEffectOption");
            }
        }

        /// <summary>
        /// 选中的效果选项index
        /// </summary>
        public override int SelectedSubEffectOptionIndex
        {
            get
            {
                return _selectedSubEffectOptionIndex;
            }
            set
            {
                _selectedSubEffectOptionIndex = value;
                // The value -1 means no selection and keeps the stored option. Other values must
                // index group 0, and the animation is not changed here.
                if (_aniBase != null && value > -1)
                {
                    _selectedSubEffectOption = _aniEffOptionVmList[0].SubEffOptionVmList[value];
                }
                Notify("SelectedSubEffectOptionIndex");
            }
        }
        #endregion
    }
}
