/*
 * Physics subject tool handler. InitPropertyCache creates a new physics tool control, and
 * InitProperty gets it back from the property control cache by item type with its view model
 * loaded from the courseware. On activation the current page canvas is set to PhysicalTool
 * placement and the selection is cleared.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory
{
    using CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using TeacherAssistant.CoursewareEditor.Core;
    using TeacherAssistant.CoursewareEditor.Core.Model;
    using System.Windows.Controls;

    public class PhysicalTool : ElementBase
    {
        public override UserControl InitProperty(object item, Courseware course)
        {
            // This is a direct cast, so a null or non-DesignerItemType item throws here.
            DesignerItemType designerItemType = (DesignerItemType)item;
            CoursewareEditor.SubjectTools.Physics.PhysicsSubjectToolControl toolControl = CoursewareEditor.Cache.PropertyControlCache.GetInstance(course).GetControl(designerItemType, course) as CoursewareEditor.SubjectTools.Physics.PhysicsSubjectToolControl;
            // When the cached control is not a PhysicsSubjectToolControl, the as cast gives null,
            // which is returned without loading.
            if (toolControl != null)
            {
                toolControl.LoadVM(course);
            }
            return toolControl;
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {

            return new CoursewareEditor.SubjectTools.Physics.PhysicsSubjectToolControl();
        }

        public override void InitControl(Courseware course, object para = null)
        {
            DesignerCanvas designerCanvas = course.CurrentPage.DesingerCanvas;
            designerCanvas.designerItemType = DesignerItemType.PhysicalTool;
            // Only the cache lookup runs here; the view model is loaded later by InitProperty.
            CoursewareEditor.Cache.PropertyControlCache.GetInstance(course).GetControl(DesignerItemType.PhysicalTool, course);
            // Clearing the selection and CurrentItemList means no item from before the switch
            // stays selected.
            designerCanvas.SelectionService.ClearSelection();
            designerCanvas.CurrentItemList = null;
        }
    }
}
