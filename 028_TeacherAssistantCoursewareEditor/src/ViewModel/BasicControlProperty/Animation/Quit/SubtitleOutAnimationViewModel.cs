/*
 * Edits the direction of a subtitle-style fade-out exit animation and filters its exit buttons.
 * InitField builds one group of four direction options and preselects the one that equals the
 * animation's EightDirEnum. Choosing an option writes the direction to the animation and every
 * child in ChildAnimationList. The index setter only keeps the stored option matched to the index.
 * InitButtonList keeps enabled exit buttons and selects the one named like the animation.
 */
using System;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-字幕式淡出 ViewModel 
    /// </summary>
    public class SubtitleOutAnimationViewModel : AnimationBaseViewModel 
    {
        #region 构造函数

        public SubtitleOutAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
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
            // The option group is built once the base setup is done.
            CreateEffectOptionList();
        }

        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Walks by index and steps back after each RemoveAt, so no button that shifts left is
            // skipped. A later name match replaces an earlier one.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    i = i - 1;
                }
                else
                {
                    // Only exit buttons get here; a control that is not a DesignerItem is passed
                    // as null.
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
        /// Adds one group that both selection properties read as index 0. Although the enum offers
        /// more values, only four are listed, in the order Bottom, Left, Right, Top.
        /// </summary>
        private void CreateEffectOptionList()
        {
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "自底部", Value = EightDirectionEnum.Bottom });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "自左侧", Value = EightDirectionEnum.Left });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "自右侧", Value = EightDirectionEnum.Right });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "自顶部", Value = EightDirectionEnum.Top });

            if (_aniBase != null)
            {
                // Preselects the entry equal to the animation's direction; for example, Right
                // gives index 2. The field is set directly so that setup does not write back to
                // the animation or its children. A direction not in the list leaves nothing chosen
                // here.
                foreach (AnimationSubEffectOptionViewModel item in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    if ((EightDirectionEnum)item.Value == (_aniBase as SubtitleOutAnimation).EightDirEffectOption.EightDirEnum)
                    {
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(item);
                        _selectedSubEffectOption = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Set directly by the index setter, which avoids the option setter's write-back.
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
                // A null option is stored and announced but leaves the animation and the index
                // alone.
                if (_aniBase != null && value != null)
                {
                    (_aniBase as SubtitleOutAnimation).EightDirEffectOption.EightDirEnum = (EightDirectionEnum)_selectedSubEffectOption.Value;
                    // Finds the index by the enum name as text; for example, Top resolves to 3.
                    // Only the field is set, so no index notification is raised.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }
                    // Each child is cast to SubtitleOutAnimation and given the same direction as
                    // the parent.
                    _aniBase.ChildAnimationList.ForEach(t => (t as SubtitleOutAnimation).EightDirEffectOption.EightDirEnum = (EightDirectionEnum)_selectedSubEffectOption.Value);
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
                // The value -1 means no selection and keeps the stored option. Any other value
                // must be a position in group 0, and nothing is written to the animation.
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
