/*
 * Edits the zoom-centre option of a fade-and-shrink exit animation and filters its exit buttons.
 * InitField builds one option group with two zoom centres and preselects the one that matches the
 * animation's current ZoomCenter. The two overridden selection properties keep the chosen option
 * and its index in step. Only choosing an option object writes the centre back to the animation's
 * FadeZoomOption.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.Animation.Quit;
using TeacherAssistant.CoursewareEditor.Core.AnimationLib.EffectOptions;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-淡出缩小 ViewModel 
    /// </summary>
    public class FadeOutZoomOutAnimationViewModel : AnimationBaseViewModel
    {
        #region 构造函数

        public FadeOutZoomOutAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase):base(aniBase)
        {
        }
        #endregion

        #region 基类成员
        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            base.InitButtonList();
            // Walks forward by index and steps back after each RemoveAt, so no shifted button is
            // skipped. If several buttons match AnimationName, the last match stays selected.
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    i = i - 1;
                }
                else
                {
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

        /// <summary>
        /// 初始化特效选项列表
        /// </summary>
        protected override void InitField()
        {
            base.InitField();

            CreateEffectOptionList();
        }

        /// <summary>
        /// Adds a single option group, which this method and both selection properties read as
        /// index 0. The order of the two entries fixes their indices: Self is 0 and Parent is 1.
        /// </summary>
        private void CreateEffectOptionList()
        {
            _aniEffOptionVmList.Add(new AnimationEffectOptionViewModel());
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "以对象为中心", Value = ZoomCenterEnum.Self });
            _aniEffOptionVmList[0].SubEffOptionVmList.Add(new AnimationSubEffectOptionViewModel { Name = "以课件页为中心", Value = ZoomCenterEnum.Parent });

            if (_aniBase != null)
            {
                // Preselects the entry equal to the animation's current centre; for example,
                // Parent gives index 1. The field is then written directly, so setup does not
                // write the value back into the animation. When nothing matches, no entry is
                // chosen here.
                foreach (AnimationSubEffectOptionViewModel item in _aniEffOptionVmList[0].SubEffOptionVmList)
                {
                    if ((ZoomCenterEnum)item.Value == (_aniBase as FadeOutZoomOutAnimation).FadeZoomOption.ZoomCenter)
                    {
                        SelectedSubEffectOptionIndex = _aniEffOptionVmList[0].SubEffOptionVmList.IndexOf(item);
                        _selectedSubEffectOption = item;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The index setter fills this directly, which bypasses the option setter and its
        /// write-back.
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
                // A null option is stored and announced, but it changes neither the animation nor
                // the index.
                if (_aniBase != null && value != null)
                {
                    (_aniBase as FadeOutZoomOutAnimation).FadeZoomOption.ZoomCenter = (ZoomCenterEnum)_selectedSubEffectOption.Value;
                    // Locates the index by comparing enum names as strings. It sets the index
                    // field rather than the property, so no index notification is raised.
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
                // The value -1 means no selection and leaves the stored option unchanged. Any
                // other value must be a position in group 0. This setter never writes to the
                // animation.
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
