/*
 * Builds the property panel for a table element on the designer canvas. InitProperty fetches a
 * TablePropertyControl from PropertyControlCache, reads the table's data model from the item's
 * TableControl, and binds the font, arrangement, animation and animation-preview tabs to the
 * item's models before returning the panel. It returns null when the table has no data model. The
 * tabs are found by fixed indexes 1 to 4, so the panel's tab order must match them.
 * InitPropertyCache creates a new panel with element visibility collapsed, and InitControl does
 * nothing.
 */
using System;
using TeacherAssistant.CoursewareEditor.BasicElements.Table.View;
using TeacherAssistant.CoursewareEditor.BasicElements.Table.ViewModel;
using TeacherAssistant.CoursewareEditor.Cache;
using TeacherAssistant.Plugins.Interface;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Model.Table;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Table;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Table;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    public class Table : ElementBase
    {
        /// <summary>
        /// 初始化属性
        /// </summary>
        public override UserControl InitProperty(object item, Courseware Course)
        {
            // The item must be a DesignerItem whose Content is a TableControl. Any other item
            // makes these casts yield null, and the next dereference throws.
            DesignerItem designerItem = item as DesignerItem;
            // The panel comes from the cache for this courseware under DesignerItemType.Table, so
            // each call rebinds that control to the current item.
            TablePropertyControl tablePropertyControl = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.Table, Course, null) as TablePropertyControl;
            //获取对象
            TableDataModel tableVM = (designerItem.Content as TableControl).TableVm;

            // A table with no data model gets no panel, and the caller receives null.
            if (tableVM != null)
            {
                // Tab 0 is not touched here, and tabs 1 to 4 are read by position.
                TabControl tab = tablePropertyControl.Content as TabControl;
                //第一个页
                FontControl fontEditText = (tab.Items[1] as TabItem).Content as FontControl;
                FontViewModel fontEditTextViewModle = fontEditText.DataContext as FontViewModel;
                try
                {
                    if(fontEditTextViewModle!=null && tableVM!=null)
                    {
                        // This points the font editor at the table's own font model so that edits
                        // change this table, and it keeps the item for the view model.
                        fontEditTextViewModle.FontModelValueModel = tableVM.FontModelValue;
                        fontEditTextViewModle.designerItem = designerItem;
                    }
                }
                 catch(Exception)
                {

                }
               

                //第二个页
                ArrangementControl arrangement = ((tab.Items[2] as TabItem).Content as ScrollViewer).Content as ArrangementControl;
                // The arrangement view model is created only on the first call for this control,
                // and later calls reuse it.
                arrangement.InitIntegerCourse(Course);
                if (!(arrangement.DataContext is ArrangementViewModel))
                {
                    arrangement.DataContext = new ArrangementViewModel(Course);
                }
                ArrangementViewModel arrangementViewModel = arrangement.DataContext as ArrangementViewModel;
                //第三个页
                AnimationControl animationControl = (tab.Items[3] as TabItem).Content as AnimationControl;
                if (!(animationControl.DataContext is ArrangementViewModel))
                {
                    animationControl.DataContext = new AnimationViewModel(Course);
                }
                AnimationViewModel animationViewModel = animationControl.DataContext as AnimationViewModel;
                // This copies the item's animation name model and name so the animation tab shows
                // this table's animations.
                animationViewModel.NameModel = designerItem.ItemAnimationNameModel;
                animationViewModel.ItemName = designerItem.ItemName;
                //初始化页面，将item的位置信息赋值进去

                arrangementViewModel.ArrangementModel = designerItem.ItemArrangementModel;
                // Through the arrangement view model, this sets the item's minimum height and
                // width to 4 each.
                arrangementViewModel.ArrangementModel.ItemMinHeight = 4;
                arrangementViewModel.ArrangementModel.ItemMinWidth = 4;

                // The table model gets the same arrangement model as the item.
                tableVM.ArrangementModelValue = designerItem.ItemArrangementModel;
                fontEditTextViewModle.AlignmentModel = tableVM.AlignmentModel;

                // The table model is stored and bound as DataContext before the colour reset,
                // which runs with tableVM as sender and null event args.
                tablePropertyControl.tableVM = tableVM;
                tablePropertyControl.DataContext = tablePropertyControl.tableVM;
                tablePropertyControl.tableVM_OnResetSelectedColorControl(tableVM, null);

                (designerItem.Content as TableControl).HideAllAdorner();
                tablePropertyControl.SetTXTDisabled();
                NewAnimationControl animationPreviewControl = (tab.Items[4] as TabItem).Content as NewAnimationControl;
                // The preview tab loads the courseware's animation templates first and then
                // refreshes its properties.
                animationPreviewControl.VM.InitAnimationTemplate(Course);
                animationPreviewControl.VM.UpdateProperty();
                return tablePropertyControl;
            }
            return null;
        }

        /// <summary>
        /// 初始化属性Cache
        /// </summary>
        public override UserControl InitPropertyCache(Courseware Course)
        {
            // Each call builds a new panel for the courseware.
            return new TablePropertyControl(Course) { ShowElementVisibility = Visibility.Collapsed };
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        public override void InitControl(Courseware Course,object para=null)
        {
           
        }
    }
}
