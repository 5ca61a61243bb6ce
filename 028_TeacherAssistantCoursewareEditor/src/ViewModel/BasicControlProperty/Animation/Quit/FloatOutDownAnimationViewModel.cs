/*
 * Filters the shared animation button list down to the enabled exit buttons for the current
 * designer item. It selects the button whose text equals AnimationName.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-向下浮出 ViewModel
    /// </summary>
    public class FloatOutDownAnimationViewModel : AnimationBaseViewModel 
    {
        #region 构造函数

        public FloatOutDownAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase)
            : base(aniBase)
        {
            
        }
        #endregion

        #region 基类成员
        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            // The base call populates AniButtonList; everything after it only prunes the list and
            // chooses a selection.
            base.InitButtonList();

            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    // Decrementing after RemoveAt makes the loop revisit slot i, which now holds
                    // the next button; otherwise that button would escape the filter.
                    i = i - 1;
                }
                else
                {
                    // Runs only for exit buttons. It sets IsEnable according to the item type; an
                    // as-cast that fails passes null.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as DesignerItem); //检查对象类型是否被禁用
                    if (!AniButtonList[i].IsEnable) //被禁用则从列表中移除
                    {
                        AniButtonList.RemoveAt(i);
                        i = i - 1;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // Each match overwrites the selection, so when texts repeat, the last
                        // matching button wins.
                        SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }

        #endregion
    }
}
