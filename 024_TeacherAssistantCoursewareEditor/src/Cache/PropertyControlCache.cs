using System.Collections.Generic;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.AtomStruct;
using TeacherAssistant.CoursewareEditor.BasicElementsFactory;
using TeacherAssistant.CoursewareEditor.CallResource;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.RichEditorBox;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.TeachingTemplate;
using TeacherAssistant.CoursewareEditor.PropertyGridMath;
using Courseware = TeacherAssistant.CoursewareEditor.PageManager.Courseware;

namespace TeacherAssistant.CoursewareEditor.Cache
{
    /// <summary>
    /// The property panels of one open courseware, one per element kind, made on first use and kept until
    /// the courseware is closed (ClearCacheInCourse).
    /// </summary>
    public class PropertyControlCache
    {
        private static readonly Dictionary<Courseware, PropertyControlCache> caches = new Dictionary<Courseware, PropertyControlCache>();
        private readonly Dictionary<DesignerItemType, UserControl> controls = new Dictionary<DesignerItemType, UserControl>();

        public static PropertyControlCache GetInstance(Courseware course)
        {
            lock (caches)
            {
                PropertyControlCache cache;
                if (!caches.TryGetValue(course, out cache))
                {
                    cache = new PropertyControlCache();
                    caches[course] = cache;
                }
                return cache;
            }
        }

        public static void ClearCacheInCourse(Courseware course)
        {
            lock (caches)
            {
                caches.Remove(course);
            }
        }

        /// <summary>
        /// The panel for the kind: the element handler's own panel (ElementBase.InitPropertyCache) for the
        /// element kinds, else the shared panel of the template, text and tool kinds; null for an unknown kind.
        /// </summary>
        public UserControl GetControl(DesignerItemType type, Courseware course, object para = null)
        {
            UserControl control;
            if (controls.TryGetValue(type, out control))
            {
                return control;
            }
            var element = ElementFactory<DefaultElement>.GetT(type);
            control = element != null ? element.InitPropertyCache(course) : Create(type, course);
            if (control != null)
            {
                controls[type] = control;
            }
            return control;
        }

        private static UserControl Create(DesignerItemType type, Courseware course)
        {
            switch (type)
            {
                case DesignerItemType.RTBTextType:
                    return new RTBTextProperty(course);
                case DesignerItemType.FillTestTemplate:
                case DesignerItemType.ClassFeedback:
                case DesignerItemType.ClassificationControl:
                case DesignerItemType.MaketSentence:
                case DesignerItemType.Radial:
                case DesignerItemType.TeachingTemplateElement:
                case DesignerItemType.YZJJM:
                    return new TeachingTemplatePropertyControl(course);
                case DesignerItemType.AtomicStructure:
                    return new AtomicStructureToolControl();
                case DesignerItemType.CallResource:
                    return new CallResourceControl();
                case DesignerItemType.MathFormula:
                    return new MathToolControl();
                case DesignerItemType.PhysicsSubjectTool:
                    return new SubjectTools.Physics.PhysicsSubjectToolControl();
                case DesignerItemType.ChemistrySubjectTool:
                    return new SubjectTools.Chemistry.ChemistrySubjectToolControl();
                default:
                    return null;
            }
        }
    }
}
