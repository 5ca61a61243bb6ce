/*
 * Builds and refreshes the page-level property panel, and supplies the callbacks that panel uses
 * to restyle the current page. InitProperty fetches the panel from PropertyControlCache, binds a
 * new PageLayoutViewModel to it, loads the page animation tab, checks the radio button matching
 * the page's current PlateStyleType, and hands three methods of this instance to the panel and its
 * view models. It also stores the courseware in ParentCourseware, which ResetBackgroundMethod,
 * ChangePlateMethod and SelectPageStyle all read, so InitProperty must run before any of those
 * callbacks fire. InitPropertyCache builds a new panel, and InitControl does nothing.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.PageLayout;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System.Windows;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.PageLayout;
using System.Windows.Media.Animation;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.BasicElements.PageLayoutControl;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class DefaultElement : ElementBase
    {
        /// <summary>
        /// 当前操作的课件
        /// </summary>
        private Courseware ParentCourseware { get; set; }

        /// <summary>
        /// 初始化页面属性控件
        /// </summary>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitProperty(Object item, Courseware Course)
        {
            // The cached control is expected to be a PageLayoutControl whose content is a
            // TabControl. The second tab (index 1) must hold a PageAnimation and the third (index
            // 2) a NewPageAnimation. Any other layout turns these casts into null, and the member
            // access that follows throws.
            var tabControl = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Default, Course) as PageLayoutControl;
            var PageLayoutVM = new PageLayoutViewModel(Course);
            var pageConfigTabControl = tabControl.Content as TabControl; //选项卡控件
            var pageStyle = pageConfigTabControl.Items[1] as TabItem;               //装饰控件

            var pageStyleControl = pageStyle.Content as PageAnimation;

            if(!(pageStyleControl.DataContext is PageLayoutViewModel))
            {
                pageStyleControl.DataContext = new PageLayoutViewModel(Course);
            }
            StyleTemplateControl styleTmplCtrl = (StyleTemplateControl)tabControl.FindName("stc");

            tabControl.DataContext = PageLayoutVM;
            pageStyleControl.DataContext = PageLayoutVM;


            //题目页加载动画
            var pageAnimation = pageConfigTabControl.Items[2] as TabItem;
            var pageAnimationControl = pageAnimation.Content as NewPageAnimation;
            // The animation template is loaded for this courseware before UpdateProperty refreshes
            // the tab from it.
            pageAnimationControl.VM.InitAnimationTemplate(Course);
            pageAnimationControl.VM.UpdateProperty();


            //设置选中
            StyleTemplateViewModel styleVM = (tabControl.FindName("stc") as StyleTemplateControl).DataContext as StyleTemplateViewModel;
            Grid grid = (Grid)styleTmplCtrl.FindName("gridContainer");
            // ParentCourseware is null until this line first runs. Each later call repoints it to
            // the newest courseware, and every callback below reads it.
            ParentCourseware = Course;
          
            // PlateStyleType is read as an integer. A value of -1 leaves every style button as it
            // is.
            int index = (int)ParentCourseware.CurrentPage.DesingerCanvas.PlateStyleType;
            if(-1!=index)
            {
                //控制6已经变成了0
                if(0==index)
                {
                    // A value of 0 is treated as 8, which selects child 3 of group 1.
                    index = 8;
                }

                // The group comes from index / 5 and the slot from index - group * 4. Index 3
                // gives group 0, slot 3, child 2. Index 5 gives group 1, slot 1, child 0. Index 8
                // gives group 1, slot 4, child 3.
                int iunifrom = index / 5;

                styleTmplCtrl.IsOpenStoryboard = false;
                styleTmplCtrl.SelectIndex = iunifrom;

                UniformGrid ug = grid.Children[iunifrom] as UniformGrid;

                //判断item是第几个item//4个一行超过四个换行
                int iother = index - iunifrom * 4;
                // A slot of 0 or less checks no button, although the group index has already been
                // set.
                if(iother > 0)
                {
                    StylesItemControl si = ug.Children[(iother - 1)] as StylesItemControl;
                    RadioButton rb = si.Content as RadioButton;
                    rb.IsChecked = true;
                }
            }

            // These delegates are bound to this instance, so they act on ParentCourseware as it
            // stands when they fire, not as it was when they were wired.
            tabControl.ResetBackgroundMethod = ResetBackgroundMethod;
            PageLayoutVM.ResetBackgroundMethod = ResetBackgroundMethod;
            // If the "stc" control's DataContext is not a StyleTemplateViewModel, the style,
            // template and selection callbacks stay unwired.
            if(null != styleVM)
            {
                styleVM.SelectPageStyle = SelectPageStyle;
                styleVM.ChangePageTemplateMethod = ChangePlateMethod;
                styleVM.Course = Course;
                styleVM.SetTemplateSelect = styleTmplCtrl.SetSelectIndex;
            }
            return tabControl;
        }
        /// <summary>
        /// 改变背景
        /// </summary>
        /// <param name="page"></param>
        void ResetBackgroundMethod(CoursePage page)
        {
            // When the courseware's background follows theme changes, the page gets the ThemeId
            // background with an empty image path. Otherwise the courseware's default brush and
            // default image path are restored.
            if(ParentCourseware.IsBKChangeWithThemeChange==true)
            {
                AddPlateToPage.SetPageBackground(page, ParentCourseware.ThemeId, string.Empty, false);

            }
            else if(ParentCourseware.IsBKChangeWithThemeChange==false)
            {
                AddPlateToPage.SetPageBackground(page, ParentCourseware.DefalutBackgroundBrush, ParentCourseware.DefalutBackgroundImgPath);
            }
        }

        /// <summary>
        /// 改变模板
        /// </summary>
        public void ChangePlateMethod(CoursePage coursePage)
        {
            // The page background is reset from the courseware theme without checking any
            // follow-theme flag. The canvas then returns to the Default item type and drops its
            // current item list.
            AddPlateToPage.SetPageBackground(coursePage, ParentCourseware.ThemeId, string.Empty, false);
            coursePage.DesingerCanvas.designerItemType = DesignerItemType.Default;
            coursePage.DesingerCanvas.CurrentItemList = null;
        }

        private void SelectPageStyle(Object sender, Object e)
        {
            // This hard cast throws InvalidCastException for any sender that is not an Image. Only
            // a null sender reaches the null check below.
            var path = (Image)sender;
            if(null != path)
            {
                PageLayoutFactory pageLayoutFactory = new PageLayoutFactory(ParentCourseware, ParentCourseware.CurrentPage.DesingerCanvas);
                // The image's Name is the style key passed to PageLayoutFactory, together with the
                // courseware theme.
                pageLayoutFactory.CtreatePageStyleMethod(path.Name, ParentCourseware.ThemeId, false);
                // Unlike ResetBackgroundMethod, this checks the current page's own flag and keeps
                // that page's BackgroundImagePath.
                if(ParentCourseware.CurrentPage.IsBKChangeWithThemeChange)
                {
                    AddPlateToPage.SetPageBackground(ParentCourseware.CurrentPage, ParentCourseware.ThemeId, ParentCourseware.CurrentPage.BackgroundImagePath, false);
                }
            }
        }
        /// <summary>
        /// 初始化页面属性面板缓存
        /// </summary>
        /// <param name="Course"></param>
        /// <returns></returns>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            // The new panel receives AddPlateToPage.BuildAllThumbnailByOpenWindow as its thumbnail
            // callback.
            return new PageLayoutControl(Course, AddPlateToPage.BuildAllThumbnailByOpenWindow);
        }

        /// <summary>
        /// 初始化某一类型对应的控件
        /// </summary>
        /// <param name="Course"></param>
        /// <param name="Para"></param>
        public override void InitControl(Courseware Course, Object para = null)
        {
            return;
        }
    }
}
