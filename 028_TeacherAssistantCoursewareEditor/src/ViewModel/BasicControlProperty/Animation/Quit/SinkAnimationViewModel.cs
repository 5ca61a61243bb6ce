/*
 * Keeps only the enabled exit buttons for the current designer item in AniButtonList. It selects
 * the one whose text equals the current animation name.
 */
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.AnimationButton;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty.Animation.Quit
{
    /// <summary>
    /// 退出效果-下沉 ViewModel 
    /// </summary>
    public class SinkAnimationViewModel : AnimationBaseViewModel 
    {
        #region 构造函数

        public SinkAnimationViewModel(Core.AnimationLib.Animation.AnimationBase aniBase) : base(aniBase)
        {
            
        }
        #endregion
        #region 基类成员
        /// <summary>
        /// 初始化退出效果按钮
        /// </summary>
        protected override void InitButtonList()
        {
            // The base call builds AniButtonList; this override only removes entries and picks
            // one.
            base.InitButtonList();
            for (int i = 0; i < AniButtonList.Count; i++)
            {
                if (AniButtonList[i].ButtonType != AnimationButton.AnimationButtonBaseViewModel.AnimationButtonType.Quit)
                {
                    AniButtonList.RemoveAt(i);
                    // After a removal, later buttons shift left; stepping back makes the next pass
                    // test the button now at i instead of skipping it.
                    i = i - 1;
                }
                else
                {
                    // The type check applies only to exit buttons, and it receives null when the
                    // control is not a DesignerItem.
                    AniButtonList[i].CheckDisableTypeList(_aniBase.UiControl as DesignerItem); //检查对象类型是否被禁用
                    if (!AniButtonList[i].IsEnable) //被禁用则从列表中移除
                    {
                        AniButtonList.RemoveAt(i);
                        i = i - 1;
                    }
                    else if (AniButtonList[i].Text == AnimationName)
                    {
                        // If several buttons share the name, the last one checked ends up
                        // selected.
                        SelectedAniButton = AniButtonList[i];
                    }
                }
            }
        }

        #endregion
    }
}
