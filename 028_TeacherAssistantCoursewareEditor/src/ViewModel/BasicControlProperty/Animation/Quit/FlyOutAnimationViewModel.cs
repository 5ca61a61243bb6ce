/*
 * Edits the out direction of a fly-out exit animation and filters its exit buttons. InitField
 * builds one group of eight direction options and preselects the one that matches the animation's
 * EightDirOutEnum. Choosing an option writes the direction to the animation and to every entry of
 * its ChildAnimationList, so grouped child animations fly the same way. The index setter only
 * keeps the stored option in step and writes nothing back. InitButtonList keeps enabled exit
 * buttons and selects the one named like the animation.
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
    /// 退出效果-飞出 ViewModel
    /// </summary>
    public class FlyOutAnimationViewModel : AnimationBaseViewModel 
    {
        #region 构造函数

        public FlyOutAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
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
            // The direction group is added after the base setup has run.
            CreateEffectOptionList();
        }

        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Index-based removal steps back after each RemoveAt so the button that shifts into
            // slot i is still examined.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    i = i - 1;
                }
                else
                {
                    // Non-exit buttons were already removed, so only exit buttons are tested
                    // against the control type; a failed cast passes null.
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
        /// Builds one option group, read as index 0 here and in both selection properties. The
        /// insertion order fixes the indices, from ToBottom at 0 to ToTop at 7.
        /// </summary>
        private void CreateEffectOptionList()
        {
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到底部", Value = EightDirectionForOutEnum.ToBottom});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到左侧", Value = EightDirectionForOutEnum.ToLeft});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到左下部", Value = EightDirectionForOutEnum.ToLeftBottom});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到左上部", Value = EightDirectionForOutEnum.ToLeftTop});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到右侧", Value = EightDirectionForOutEnum.ToRight});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到右下部", Value = EightDirectionForOutEnum.ToRightBottom});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到右上部", Value = EightDirectionForOutEnum.ToRightTop});
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel {Name = "到顶部", Value = EightDirectionForOutEnum.ToTop});

            if (_aniBase != null)
            {
                // Preselects the option equal to the animation's current direction; for example,
                // ToLeftTop yields index 3. The index setter stores the matching item, and writing
                // the field directly keeps setup from touching the animation or its children. No
                // match leaves nothing chosen here.
                foreach (AnimationSubEffectOptionViewModel item in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    if ((EightDirectionForOutEnum) item.Value == (_aniBase as FlyOutAnimation).EightDirOutEffectOption.EightDirOutEnum)
                    {
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(item);
                        _selectedSubEffectOption = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Written directly by the index setter, which skips the option setter's write-back to the
        /// animation and its children.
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
                // A null option is stored and announced but changes nothing else.
                if (_aniBase != null && value != null)
                {
                    (_aniBase as FlyOutAnimation).EightDirOutEffectOption.EightDirOutEnum = (EightDirectionForOutEnum) _selectedSubEffectOption.Value;
                    // Matches on the enum name as text, so ToRight resolves to index 4. Only the
                    // index field is set, so no index notification is raised.
                    for (int i = 0; i < _aniEffOptionVmList[0].SubEffOptionVmList.Count; i++)
                    {
                        if (_aniEffOptionVmList[0].SubEffOptionVmList[i].Value.ToString() == value.Value.ToString())
                        {
                            _selectedSubEffectOptionIndex = i;
                        }
                    }
                    // Every child is cast to FlyOutAnimation and given the same direction, so the
                    // children stay in step with the parent.
                    _aniBase.ChildAnimationList.ForEach(t => (t as FlyOutAnimation).EightDirOutEffectOption.EightDirOutEnum = (EightDirectionForOutEnum)_selectedSubEffectOption.Value);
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
                // index group 0. This setter does not update the animation or its children.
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
