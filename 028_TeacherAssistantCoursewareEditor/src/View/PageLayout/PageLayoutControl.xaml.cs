/*
 * Page-layout panel that changes the current page's background and records each change on the
 * courseware's undo list. Picking a colour puts a solid brush on the current page. Reverting hands
 * the page to the reset callback to restore its theme background. Applying to all pages first
 * loads unloaded pages from their stored XML, then copies the current page's image path or brush
 * onto every other page and updates the courseware defaults. The three handlers share the Course
 * field and ResetBackgroundMethod, which is passed on to every undo record.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ScreenColorPicker;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.PageLayout;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.UIBaseLib;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.View.PageLayout
{
    public partial class PageLayoutControl : UserControl
    {
        /// <summary>
        /// Set once in the constructor; every handler reads CurrentPage, PageList or UndoRedo from
        /// it.
        /// </summary>
        private Courseware Course;
        public Action<Courseware> BuildAllPageThumbnailImage;
        /// <summary>
        /// Optional callback that restores a page's theme background; the revert handler calls it
        /// only when it is non-null.
        /// </summary>
        public Action<CoursePage> ResetBackgroundMethod;

        public PageLayoutControl(Courseware course, Action<Courseware> buildAllPageThumbnailImage)
        {
            Course = course;
            BuildAllPageThumbnailImage = buildAllPageThumbnailImage;
            InitializeComponent();

            // Runs after InitializeComponent, because scc exists only once the XAML has been
            // loaded.
            scc.Course = course;

            StyleTemplateViewModel StyleTemplateViewModel = new StyleTemplateViewModel(stc.StylesItemType);

            stc.DataContext = StyleTemplateViewModel;
        }

        private void scc_SelectCommonColorValueChanged(object color)
        {
            if (color != null && Course.CurrentPage != null && Course.CurrentPage.DesingerCanvas != null)
            {
                // The record is created before the page is touched, so its Old values come from
                // the page as it was.
                ChangePageBackground ccpb = new ChangePageBackground(Course.CurrentPage);

                // Clearing the image path leaves the brush as the only background source, and the
                // flag keeps a theme change from replacing the chosen colour.
                Course.CurrentPage.BackgroundImagePath = null;
                Course.CurrentPage.DesingerCanvas.Background = (System.Windows.Media.Brush)color;
                Course.CurrentPage.IsBKChangeWithThemeChange = false;
                Course.CurrentPage.IsChangedBackground = true;

                PageLayoutViewModel viewModel = this.DataContext as PageLayoutViewModel;
                if (viewModel != null)
                {
                    viewModel.IsBackgroundChanged = true;
                }

                ccpb.NewBackgroundType = ChangePageType.Color;
                ccpb.NewBrush = (System.Windows.Media.Brush)color;
                ccpb.ResetBackgroundMethod = ResetBackgroundMethod;
                // Picking the same colour again, for example "#FFFF0000" both times, pushes no
                // undo step, but the page has already been updated above.
                if (ccpb.NewBackgroundType == ChangePageType.Color && ccpb.OldBackgroundType == ChangePageType.Color
                && ccpb.NewBrush != null && ccpb.OldBrush != null && ccpb.NewBrush.ToString() == ccpb.OldBrush.ToString())
                {
                    return;
                }
                Course.UndoRedo.PushActionUndoActionList(ccpb);
            }
        }


        private void RevertBackground_Click(object sender, RoutedEventArgs e)
        {
            if (Course.CurrentPage != null && Course.CurrentPage.DesingerCanvas != null)
            {
                // Built before the flags flip and before the reset runs, for the same reason as in
                // the colour handler.
                ChangePageBackground cpb = new ChangePageBackground(Course.CurrentPage);
                Course.CurrentPage.IsChangedBackground = false;
                Course.CurrentPage.IsRevertBackground = true;

                PageLayoutViewModel viewModel = this.DataContext as PageLayoutViewModel;
                if (viewModel != null)
                {
                    viewModel.IsBackgroundChanged = false;
                }

                // Without a callback, the flags and the view model still change, but the canvas
                // keeps its current background.
                if (this.ResetBackgroundMethod != null)
                {
                    this.ResetBackgroundMethod(Course.CurrentPage);
                }

                // NewBrush stays unset, because the theme type alone describes the new state.
                cpb.NewBackgroundType = ChangePageType.Theme;
                cpb.ResetBackgroundMethod = ResetBackgroundMethod;

                Course.UndoRedo.PushActionUndoActionList(cpb);
            }
        }

        private void UserBackgroundForAllPage_Click(object sender, RoutedEventArgs e)
        {
            // Nothing changes unless the dialog returns true; false or null cancels.
            LocalMessageBox lmb = new LocalMessageBox("", "是否确认设置所有课件页的背景效果，与此页的背景效果相同？", true, false,"");
            if (lmb.ShowDialog() == true)
            {
                //把特殊页面都加载 2013-03-02
                foreach (CoursePage cp in Course.PageList)
                {
                    // Each unloaded page with stored XML is loaded at scale 1.0 and marked changed
                    // so that it is saved; pages without an entry are left as they are.
                    if (!cp.IsLoaded)
                    {
                        if (Course.PageSerializeXml.Keys.Contains(cp))
                        {
                            SaveAndLoadInstance.GetInstance(Course,false).CoursewareLoadInstance.LoadPage(Course.PageSerializeXml[cp].FirstNode as System.Xml.Linq.XElement,
                                cp, 1.0, 1.0, false,false,false);
                            cp.IsLoaded = true;
                            cp.DesingerCanvas.IsChanged = true;
                        }
                    }
                }

                // Created before any other page is modified.
                ChangeAllPageBackground cpb = new ChangeAllPageBackground(Course, Course.CurrentPage, ResetBackgroundMethod, BuildAllPageThumbnailImage);
                // An image background is shared by its path, with BackgroundImagePathBig emptied.
                // Any other brush is assigned directly, and the image path is cleared.
                if (Course.CurrentPage.DesingerCanvas.Background is System.Windows.Media.ImageBrush)
                {
                    string pageBackgroundImgPath = Course.CurrentPage.BackgroundImagePath;
                    foreach (CoursePage cp in Course.PageList)
                    {
                        if (cp != Course.CurrentPage)
                        {
                            cp.BackgroundImagePath = pageBackgroundImgPath;
                            cp.BackgroundImagePathBig = "";
                            cp.IsChangedBackground = true;
                            cp.DesingerCanvas.IsChanged = true;
                            cp.IsChangeBackgroundAll = true;
                        }
                        // Sits outside the inner check, so the current page also loses its theme
                        // link.
                        cp.IsBKChangeWithThemeChange = false;
                    }
                }
                else
                {
                    foreach (CoursePage cp in Course.PageList)
                    {
                        if (cp != Course.CurrentPage)
                        {
                            cp.BackgroundImagePath = null;
                            // Every page receives the same Brush instance, not a copy.
                            cp.DesingerCanvas.Background = Course.CurrentPage.DesingerCanvas.Background;
                            cp.IsChangedBackground = true;
                            cp.DesingerCanvas.IsChanged = true;
                            cp.IsChangeBackgroundAll = true;
                        }
                        cp.IsBKChangeWithThemeChange = false;
                    }
                }
                // 刷新所有页面，2013-03-02
                if (BuildAllPageThumbnailImage != null)
                {
                    // Rebuilds the thumbnails only when the owner supplied the callback.
                    BuildAllPageThumbnailImage(Course);
                }
                // Reads the new state from the current page once all pages are updated, then
                // pushes a single undo step covering every page.
                cpb.GetNewBackground(Course.CurrentPage);
                Course.UndoRedo.PushActionUndoActionList(cpb);

                // The courseware defaults follow the current page, which now matches every page.
                Course.DefalutBackgroundBrush = Course.CurrentPage.DesingerCanvas.Background;
                Course.DefalutBackgroundImgPath = Course.CurrentPage.BackgroundImagePath;
                Course.IsBKChangeWithThemeChange  = false;
            }
        }
    }
}
