/*
 * Handles subject-specific tools in the editor: inserting math formulas and atomic-structure
 * diagrams onto the current page, and preparing their property panels. The constructor attaches
 * the insert handlers to type-level events, and Dispose must detach them so that no handler keeps
 * the instance alive or runs twice. Insertion builds a content control, wraps it in a designer
 * item on the page's canvas, and selects it. The Get…Property methods fetch the per-course cached
 * property panel and point its tab pages' view models at the item's arrangement and animation
 * models.
 */
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using System;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.PropertyGridMath;
using TeacherAssistant.CoursewareEditor.Model.RichEditorBox;
using System.Xml.Linq;
using TeacherAssistant.CoursewareEditor.FormulaEditor;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.Cache;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using TeacherAssistant.Plugins.Interface;
using TeacherAssistant.CoursewareEditor.ViewModel;
using TeacherAssistant.CoursewareEditor.SaveAndLoad;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.AtomStruct;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel;

namespace TeacherAssistant.CoursewareEditor
{
    /// <summary>
    /// 科目事件处理
    /// </summary>
    public class Subject
    {

        public Subject()
        {
            MathTool.InsertEquationExecuted+= InsertEquationExecuted;
            AtomicStructureToolMainViewModel.InsertAtomExecuted+=InsertAtomicStructureExecuted;
        }

        /// <summary>
        /// 释放实体
        /// </summary>
        public void Dispose()
        {
            MathTool.InsertEquationExecuted-= InsertEquationExecuted;
            AtomicStructureToolMainViewModel.InsertAtomExecuted -= InsertAtomicStructureExecuted;
        }

        public void ClearMathFomulorSelect()
        {
            // Clears the static editor reference that GetMathFomulorProperty sets.
            EditorControlNew.EditorNew = null;
        }

        //获得数学公式属性
        public object GetMathFomulorProperty(DesignerItem designerItem, Courseware Course)
        {
            EditorControlNew formulaNew = null;
            // Content is either an already-loaded editor or the saved XElement. Any other type
            // makes the cast below throw.
            if (designerItem.Content is EditorControlNew)
            {
                formulaNew = designerItem.Content as EditorControlNew;
            }
            else
            {
                EditorControlNew editorNew = new EditorControlNew();
                formulaNew = editorNew.Load((XElement)designerItem.Content, false) as EditorControlNew;
            }
            EditorControlNew.EditorNew = formulaNew;
            // Replacing the XElement with the loaded editor makes later calls take the first
            // branch.
            designerItem.Content = formulaNew;
            // The panel comes from a per-course cache, so its tab pages and their view models are
            // reused across items.
            var control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.MathFormula, Course, null);
            RTBTextDataModel layoutRoot = formulaNew.DataContext as RTBTextDataModel;
            // After this fallback layoutRoot is never null, so the wiring block below always runs.
            if (layoutRoot == null)
                layoutRoot = new RTBTextDataModel();
            TabControl tab = control.Content as TabControl;
            if (layoutRoot != null)
            {
                //控件模块的数据挂接
                {
                    // The panel's tab order is assumed: index 1 is a ScrollViewer holding the
                    // arrangement control, index 2 is animation and index 3 is sound effect. A
                    // different order makes these casts yield null.
                    ArrangementControl mControl = ((tab.Items[1] as TabItem).Content as ScrollViewer).Content as ArrangementControl;

                    mControl.InitIntegerCourse(Course);
                    // The view model is created once per cached control and then reused, receiving
                    // the current item's arrangement model on each call.
                    if (!(mControl.DataContext is ArrangementViewModel))
                    {
                        mControl.DataContext = new ArrangementViewModel(Course);
                    }
                    var vm = mControl.DataContext as ArrangementViewModel;
                    vm.ArrangementModel = designerItem.ItemArrangementModel;
                    // The minimum size of 70 by 65 is written into the item's own arrangement
                    // model, which the editor also receives as arrangeVM.
                    vm.ArrangementModel.ItemMinHeight = 70;
                    vm.ArrangementModel.ItemMinWidth = 65;
                    formulaNew.arrangeVM = vm.ArrangementModel;
                }
                //动画模块
                {
                    AnimationControl mControl = (tab.Items[2] as TabItem).Content as AnimationControl;
                    if (!(mControl.DataContext is AnimationViewModel))
                    {
                        mControl.DataContext = new AnimationViewModel(Course);
                    }
                    var vm = mControl.DataContext as AnimationViewModel;
                    vm.NameModel = designerItem.ItemAnimationNameModel;
                    vm.ItemName = designerItem.ItemName;
                }
                //声效模式
                {
                    NewAnimationControl mControl = (tab.Items[3] as TabItem).Content as NewAnimationControl;
                    // Reloads the animation templates for this course and then refreshes the shown
                    // properties.
                    mControl.VM.InitAnimationTemplate(Course);
                    mControl.VM.UpdateProperty();
                }
            }
            return control;
        }

        public UserControl GetMathFomulor(Courseware Course)
        {
            // Subject IDs "1", "4" and "5" select MathEditorProperty, PhyEditorProperty and
            // CheEditorProperty. Any other ID returns null, which callers must handle.
            switch (Course.SubjectID)
            {
                case "1":
                    return new MathEditorProperty(Course);
                case "4":
                    return new PhyEditorProperty(Course);
                case "5":
                    return new CheEditorProperty(Course);
                default:
                    return null;
            }
        }

        //检查权限信息并显示
        //返回true:无权限，返回false：权限正常
        private bool CheckpowerAndShow(ProductEnum mEnum, Courseware Course)
        {
            try
            {
                // The check type is the enum's integer value as invariant text; a member with
                // value 3 becomes "3".
                string type = ((int)mEnum).ToString(System.Globalization.CultureInfo.InvariantCulture);
                string errInfo = "";
                bool isoutOfRange = CommMethod.CheckPower(CoursewareEditorApp.ShowUser, type, CoursewareEditorApp.SystemTime,
                    Course.Gridid, Course.VersionType, ref errInfo);

                if (!isoutOfRange)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // An exception is logged and yields false, the same result as a passed check.
                return false;
            }

        }

        public void InsertEquationExecuted(Courseware Course)
        {
            try
            {
                DesignerCanvas surface = Course.CurrentPage.DesingerCanvas;
                // Clears IsSelected on every currently selected item before the new item is added
                // to the selection.
                surface.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
                RTBTextDataModel baseModel = new RTBTextDataModel();
                // Fetching the control ensures the cached formula panel exists for this course.
                UserControl formulaControl = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.MathFormula, Course, null);
                var packgeContent = formulaControl.Content;
                EditorControlNew formulaContent = new EditorControlNew();
                formulaContent.Course = Course;
                formulaContent.Width = 200;
                formulaContent.Height = 80;
                // The canvas's item type is set to MathFormula immediately before the item is
                // created from the editor.
                surface.designerItemType = DesignerItemType.MathFormula;
                var designerItem = surface.CreateDesignerItem(formulaContent);
                // The item gets the same 200 by 80 size as its editor content.
                designerItem.Width = 200;
                designerItem.Height = 80;
                // An empty text model is attached here; GetMathFomulorProperty reads it back as
                // the editor's DataContext.
                formulaContent.DataContext = baseModel;
                designerItem.IsEditing = false;
                surface.SelectionService.CurrentSelection.Add(designerItem);
                designerItem.Focus();
                MathTool.SetAlignLeft();
            }
            catch (Exception ex)
            {
                // Any failure during insertion is logged and shown to the user, and nothing is
                // rethrown.
                Log.Error("插入公式失败", ex);
                UIBaseLib.LocalMessageBoxShow.Show("系统提示", "插入公式失败", false, null);
            }

        }

        public void InsertAtomicStructureExecuted(Courseware Course)
        {
            try
            {
                DesignerCanvas surface = Course.CurrentPage.DesingerCanvas;
                surface.SelectionService.CurrentSelection.ForEach(s => s.IsSelected = false);
                AtomicStructureToolControl ascontrol = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.AtomicStructure, Course, null)as AtomicStructureToolControl;
                // The cached tool control reloads its view model for this course before the new
                // diagram is placed.
                ascontrol.LoadVM(Course);
                var packgeContent = ascontrol.Content;
                AtomicStructureControlA atomContent = new AtomicStructureControlA() { Width = 450, Height = 350 };
                surface.designerItemType = DesignerItemType.AtomicStructure;
                var designerItem = surface.CreateDesignerItem(atomContent);
                // ChildTypeExtend marks the item as an atomic structure in addition to the canvas
                // item type.
                designerItem.ChildTypeExtend = DesignerItemType.AtomicStructure;
                // Links the diagram's view model back to its container so the view model can reach
                // the item.
                atomContent.asvm.ContainerItem = designerItem;
                designerItem.IsEditing = false;
                surface.SelectionService.CurrentSelection.Add(designerItem);
                // These minimums match the 75 by 100 that GetAtomicStructureProperty writes into
                // the arrangement model.
                designerItem.MinHeight = 75;
                designerItem.MinWidth = 100;
                designerItem.Focus();
            }
            catch (Exception ex)
            {
                Log.Error("插入原子结构示意图失败", ex);
                UIBaseLib.LocalMessageBoxShow.Show("系统提示", "插入原子结构示意图失败", false, null);
            }

        }

        public object GetAtomicStructureProperty(DesignerItem designerItem, Courseware Course)
        {
            AtomicStructureToolControl control = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.AtomicStructure, Course, null) as AtomicStructureToolControl;
            TabControl tab = control.Content as TabControl;

            // Tab 0 is a ScrollViewer holding the main tool control, whose DataContext supplies
            // the zoom-button flags.
            AtomicStructureToolMainViewModel vm = (((tab.Items[0] as TabItem).Content as ScrollViewer).Content as AtomicStructureToolMainControl).DataContext as AtomicStructureToolMainViewModel;
            // The zoom flags follow the canvas's current selection, not the designerItem argument.
            // They update only when exactly one item is selected and its content implements
            // IAtomComm; otherwise they keep their previous values.
            if (vm != null && Course.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection.Count == 1)
            {
                var acomm =((Course.CurrentPage.DesingerCanvas.SelectionService.CurrentSelection[0] as DesignerItem).Content as IAtomComm);
                if (acomm != null)
                {
                    vm.IsZoomInButtonEnable = acomm.VM.CanZoomInByButton;
                    vm.IsZoomOutButtonEnable = acomm.VM.CanZoomOutByButton;
                }
            }
            //控件模块的数据挂接
            {
                // In this panel, the arrangement control sits directly in tab 1 without a
                // ScrollViewer, unlike the formula panel.
                ArrangementControl mControl = (tab.Items[1] as TabItem).Content as ArrangementControl;

                if (!(mControl.DataContext is ArrangementViewModel))
                {
                    mControl.DataContext = new ArrangementViewModel(Course);
                }
                var vm2 = (((tab.Items[1] as TabItem).Content as ArrangementControl).DataContext as ArrangementViewModel);
                vm2.ArrangementModel = designerItem.ItemArrangementModel;
                vm2.ArrangementModel.ItemMinHeight = 75;
                vm2.ArrangementModel.ItemMinWidth = 100;
            }

            //声效模式
            {
                // Tab 2 holds the sound-effect page, which is refreshed for this course just as in
                // the formula panel.
                NewAnimationControl mControl = (tab.Items[2] as TabItem).Content as NewAnimationControl;
                mControl.VM.InitAnimationTemplate(Course);
                mControl.VM.UpdateProperty();
            }
            return control;
        }

        public UserControl GetAtomStructTool(Courseware Course)
        {
            // A new control is built on each call instead of the per-course cached one, so its
            // view model is loaded here.
            AtomicStructureToolControl control = new AtomicStructureToolControl();
            control.LoadVM(Course);
            return control;
        }
    }

}
