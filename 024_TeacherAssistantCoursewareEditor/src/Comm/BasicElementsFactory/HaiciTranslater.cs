/*
 * Handler for the HaiciTranslater element. InitPropertyCache creates a HaiciToolControl.
 * InitProperty and InitControl both fetch that control from the per-courseware property control
 * cache by item type and reload its view model from the courseware. Activation also switches the
 * current page's canvas to this item type and clears any selection.
 */
namespace TeacherAssistant.CoursewareEditor.Comm.BasicElementsFactory
{
    using CoursewareEditor.BasicElementsFactory;
    using TeacherAssistant.CoursewareEditor.BasicElements.HaiCiTool.View;
    using TeacherAssistant.CoursewareEditor.Cache;
    using TeacherAssistant.CoursewareEditor.Core;
    using TeacherAssistant.CoursewareEditor.Core.Model;
    using TeacherAssistant.CoursewareEditor.PageManager;
    using System.Windows.Controls;

    public class HaiciTranslater : ElementBase
    {
        public override UserControl InitProperty(object item, Courseware Course)
        {
            // This is a direct cast, so a null or non-DesignerItemType item throws rather than
            // giving a null panel.
            DesignerItemType designerItemType = (DesignerItemType)item;
            HaiciToolControl toolControl = PropertyControlCache.GetInstance(Course).GetControl(designerItemType, Course) as HaiciToolControl;
            // Skips LoadVM when the cached control is not a HaiciToolControl and the as cast gave
            // null.
            if (toolControl != null)
            {
                toolControl.LoadVM(Course);
            }
            return toolControl;
        }

        public override UserControl InitPropertyCache(Courseware Course)
        {

            return new HaiciToolControl();
        }

        public override void InitControl(Courseware Course, object para = null)
        {
            DesignerCanvas designerCanvas = Course.CurrentPage.DesingerCanvas;
            designerCanvas.designerItemType = DesignerItemType.HaiciTranslater;
            // Unlike ChemistryTool, activation also loads the view model, so the panel is in step
            // with the courseware as soon as the tool is chosen.
            HaiciToolControl toolControl = PropertyControlCache.GetInstance(Course).GetControl(DesignerItemType.HaiciTranslater, Course) as HaiciToolControl;
            if (toolControl != null)
            {
                toolControl.LoadVM(Course);
            }
            // Clearing the selection and CurrentItemList keeps an earlier item from staying
            // selected under the new item type.
            designerCanvas.SelectionService.ClearSelection();
            designerCanvas.CurrentItemList = null;
        }
    }
}
