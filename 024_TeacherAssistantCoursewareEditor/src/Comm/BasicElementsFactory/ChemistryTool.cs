/*
 * Chemistry subject tool handler. InitPropertyCache creates a new chemistry tool control.
 * InitProperty fetches that control from the property control cache by item type and loads its
 * view model from the courseware. InitControl switches the current page's canvas to atomic
 * structure placement and clears the selection.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory
{
    using CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using System.Windows.Controls;

    public class ChemistryTool : ElementBase
    {
        public override System.Windows.Controls.UserControl InitProperty(object item, Courseware Course)
        {
            // This is a direct cast, so a null or non-DesignerItemType item throws here instead of
            // returning null.
            Core.Model.DesignerItemType designerItemType = (Core.Model.DesignerItemType)item;

            CoursewareEditor.SubjectTools.Chemistry.ChemistrySubjectToolControl toolControl = CoursewareEditor.Cache.PropertyControlCache.GetInstance(Course).GetControl(designerItemType, Course) as CoursewareEditor.SubjectTools.Chemistry.ChemistrySubjectToolControl;
            // The as cast gives null when the cached control is some other type; null is then
            // returned and no view model is loaded.
            if (toolControl != null)
            {
                toolControl.LoadVM(Course);
            }
            return toolControl;
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {

            return new CoursewareEditor.SubjectTools.Chemistry.ChemistrySubjectToolControl();
        }

        public override void InitControl(Courseware Course, object para = null)
        {
            Core.DesignerCanvas designerCanvas = Course.CurrentPage.DesingerCanvas;
            designerCanvas.designerItemType = Core.Model.DesignerItemType.AtomicStructure;
            System.Windows.Controls.UserControl u = CoursewareEditor.Cache.PropertyControlCache.GetInstance(Course).GetControl(Core.Model.DesignerItemType.AtomicStructure, Course);
            // Clearing the selection and resetting CurrentItemList means no earlier item stays
            // selected after the canvas switches item type.
            designerCanvas.SelectionService.ClearSelection();
            designerCanvas.CurrentItemList = null;
        }
    }
}
