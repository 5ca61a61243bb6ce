/*
 * Builds the group property panel shown when several designer items are selected together, and
 * keeps it in step with them. InitProperty stores the course and the selection in fields. It fills
 * fresh arrangement and animation view models, showing only values that every item shares, and
 * hooks two handlers. Size edits made in the panel are copied to every selected item through
 * arrangeViewModel_PropertyChanged. Size changes of the first item refresh the panel through
 * MultipleControl_DesignerItemSizeChanged, which reuses the fields saved by the last InitProperty
 * call.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Combination;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    /// <summary>
    /// State in _course and designerItemList outlives InitProperty, because the event handlers read
    /// both later.
    /// </summary>
    public class MultipleControl : ElementBase
    {
        private Courseware _course;
        private List<DesignerItem> designerItemList = new List<DesignerItem>();

        public override System.Windows.Controls.UserControl InitProperty(object item, Courseware Course)
        {
            _course = Course;

            // The item must be a List<DesignerItem> with at least one entry; element 0 is read
            // right away as the reference item.
            designerItemList = item as List<DesignerItem>;

            CombinationControl combination = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Group, Course) as CombinationControl;
            TabControl tabControl = combination.Content as TabControl;
            ArrangementViewModel arrangeViewModel = new ArrangementViewModel(Course);
            AnimationViewModel aniVM = new AnimationViewModel(Course);

            bool IsSame = true;
            // Starting at index 1, compares every other item with the first item's width and
            // Height; IsSame ends up true only if all of them match.
            FindSameData(designerItemList, 1, designerItemList[0].ItemArrangementModel.Width, designerItemList[0].Height, ref IsSame);

            ArrangementControl arrControl = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as ArrangementControl;

            if (IsSame)
            {
                // When all sizes match, the panel starts with the shared size and allows no less
                // than 100 for either side.
                arrangeViewModel.ArrangementModel.Width = designerItemList[0].ItemArrangementModel.Width;
                arrangeViewModel.ArrangementModel.Height = designerItemList[0].ItemArrangementModel.Height;

                arrangeViewModel.ArrangementModel.ItemMinHeight = 100;
                arrangeViewModel.ArrangementModel.ItemMinWidth = 100;
                

                // Removing the handler before adding it keeps repeated selections of the same
                // first item from attaching it twice; only the first item is watched.
                designerItemList[0].DesignerItemSizeChanged -= MultipleControl_DesignerItemSizeChanged;
                designerItemList[0].DesignerItemSizeChanged += MultipleControl_DesignerItemSizeChanged;
            }

            // Grouping and ungrouping depend on what is selected on the current page's canvas, not
            // only on this list.
            arrangeViewModel.CanGroup = GroupService.CheckCanGroup(Course.CurrentPage.DesingerCanvas);
            arrangeViewModel.CanUnGroup = GroupService.CheckCanUnGroup(Course.CurrentPage.DesingerCanvas);

            ((tabControl.Items[1] as TabItem).Content as AnimationControl).DataContext = aniVM;
            SelectMultiItem(designerItemList, aniVM);
            // The view model is new on each call; the remove-then-add pair keeps a single
            // subscription if the same model object is handed over again.
            arrangeViewModel.ArrangementModel.PropertyChanged -= arrangeViewModel_PropertyChanged;
            arrangeViewModel.ArrangementModel.PropertyChanged += arrangeViewModel_PropertyChanged;
            arrControl.DataContext = arrangeViewModel;

            NewAnimationControl animationControl = (tabControl.Items[2] as TabItem).Content as NewAnimationControl;
            animationControl.VM.InitAnimationTemplate(Course);
            animationControl.VM.UpdateProperty();

            // Size boxes are blanked only when sizes differ, while position boxes are blanked in
            // every case; only the text is cleared and the view model values stay as they are.
            if (!IsSame)
            {
                ClearPropertyValue(arrControl, "loactionWidth");
                ClearPropertyValue(arrControl, "loactionHeight");
            }
            ClearPropertyValue(arrControl, "loactionX");
            ClearPropertyValue(arrControl, "loactionY");

            return combination;
        }

        private void MultipleControl_DesignerItemSizeChanged(object sender, System.EventArgs e)
        {
            // Refreshes only for a real multi-selection after InitProperty has run; the panel is
            // fetched again from the cache rather than held in a field.
            if (_course != null && designerItemList.Count > 1)
            {
                CombinationControl combination = PropertyControlCache.GetInstance(_course).GetControl(DesignerItemType.Group, _course) as CombinationControl;
                TabControl tabControl = combination.Content as TabControl;
                bool IsSame = true;
                FindSameData(designerItemList, 1, designerItemList[0].ItemArrangementModel.Width, designerItemList[0].Height, ref IsSame);
                ArrangementControl arrControl = ((tabControl.Items[0] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
                // If the items no longer share a size, the panel is left as it is.
                if (IsSame && arrControl != null)
                {
                    ArrangementViewModel arrangeViewModel = arrControl.DataContext as ArrangementViewModel;
                    if (arrangeViewModel != null)
                    {
                        arrangeViewModel.ArrangementModel.Width = designerItemList[0].ItemArrangementModel.Width;
                        arrangeViewModel.ArrangementModel.Height = designerItemList[0].ItemArrangementModel.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the named IntegerUpDownControl and its inner "txtValue" TextBox by name; if
        /// either name is not found, the call does nothing.
        /// </summary>
        private void ClearPropertyValue(ArrangementControl arrangementControl, string controlName)
        {
            IntegerUpDownControl integer = arrangementControl.FindName(controlName) as IntegerUpDownControl;
            if (integer != null)
            {
                TextBox text = integer.FindName("txtValue") as TextBox;
                if (text != null)
                {
                    text.Text = null;
                }
            }
        }

        /// <summary>
        /// 选择对象都相同的动画属性显示
        /// </summary>
        private void SelectMultiItem(List<DesignerItem> designerItemList, AnimationViewModel AniVM)
        {
            // Each of the three animation kinds keeps the first item's name if every item has the
            // same one; at the first mismatch the flag is set and the loop stops. For ShowUpName
            // values ["A","A","B"], index 1 matches, index 2 differs, so IsChangedUp becomes true.
            List<string> upLst = designerItemList.Select(q => q.ItemAnimationNameModel.ShowUpName).ToList();
            string upAnimation = "无";

            bool IsChangedUp = false;
            for (int i = 0; i < upLst.Count(); i++)
            {
                if (i == 0)
                {
                    upAnimation = upLst[i];
                    continue;
                }
                if (upAnimation != upLst[i])
                {
                    upAnimation = "无";
                    IsChangedUp = true;
                    break;
                }

            }

            List<string> StressLst = designerItemList.Select(q => q.ItemAnimationNameModel.StressName).ToList();
            string StressAnimation = "无";
            bool IsChangedStr = false;
            for (int i = 0; i < StressLst.Count(); i++)
            {
                if (i == 0)
                {
                    StressAnimation = StressLst[i];
                    continue;
                }
                if (StressAnimation != StressLst[i])
                {
                    StressAnimation = "无";
                    IsChangedStr = true;
                    break;
                }

            }


            List<string> disapperLst = designerItemList.Select(q => q.ItemAnimationNameModel.DisapperName).ToList();
            // This default starts as "" and not "无", but it only survives for an empty list, where
            // all three flags stay false and "无", "无" and "" are written.
            string disappearAnimation = "";
            bool IsChangedDis = false;
            for (int i = 0; i < disapperLst.Count(); i++)
            {
                if (i == 0)
                {
                    disappearAnimation = disapperLst[i];
                    continue;
                }

                if (disappearAnimation != disapperLst[i])
                {
                    disappearAnimation = "无";
                    IsChangedDis = true;
                    break;
                }

            }

            // A name is written to both the name model and the view model only when every item
            // agrees; otherwise the new view model keeps the value its constructor gave it.
            if (!IsChangedUp)
            {
                AniVM.NameModel.ShowUpName = upAnimation;
                AniVM.ShowUpName = upAnimation;
            }

            if (!IsChangedStr)
            {
                AniVM.NameModel.StressName = StressAnimation;
                AniVM.StressName = StressAnimation;
            }

            if (!IsChangedDis)
            {
                AniVM.NameModel.DisapperName = disappearAnimation;
                AniVM.DisapperName = disappearAnimation;
            }

            // The panel shows a fixed label instead of one item's name.
            AniVM.ItemName = "多选对象";
        }

        void arrangeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only size edits are passed on; other arrangement properties changed in the panel are
            // not copied to the items.
            if (e.PropertyName == "Width" || e.PropertyName == "Height")
            {
                ArrangementModel arrange = (ArrangementModel)sender;
                if (arrange == null)
                    return;
                // Writes the new value to every selected item, the first one included; e.g. typing
                // 300 in width sets all items' widths to 300.
                foreach (DesignerItem designerItem in designerItemList)
                {
                    if (e.PropertyName == "Width")
                    {
                        designerItem.ItemArrangementModel.Width = arrange.Width;
                    }
                    else if (e.PropertyName == "Height")
                    {
                        designerItem.ItemArrangementModel.Height = arrange.Height;
                    }
                }
            }

        }

        /// <summary>
        /// Recursive check that runs from index i to the end, one call per item. For widths [200,
        /// 200, 150] with equal heights, index 1 matches and index 2 sets IsSame to false. Reaching
        /// the end sets it to true.
        /// </summary>
        private void FindSameData(List<DesignerItem> lstItem, int i, double w, double h, ref bool IsSame)
        {
            if (i >= lstItem.Count)
            {
                IsSame = true;
                return;
            }
            if (lstItem[i].ItemArrangementModel.Width != w || lstItem[i].ItemArrangementModel.Height != h)
            {
                IsSame = false;
                return;
            }

            FindSameData(lstItem, i + 1, w, h, ref IsSame);
        }

        /// <summary>
        /// No cached control is built for a multi-selection; InitProperty gets the group panel from
        /// the cache instead.
        /// </summary>
        public override System.Windows.Controls.UserControl InitPropertyCache(PageManager.Courseware Course)
        {
            return null;
        }

        /// <summary>
        /// A multi-selection creates no control of its own.
        /// </summary>
        public override void InitControl(PageManager.Courseware Course, object para = null)
        {
        }
    }
}
