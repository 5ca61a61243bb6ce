/*
 * Turns a designer item, or a bare DesignerItemType, into an ElementBase instance and asks it to
 * build the property panel or control for a courseware. GetT resolves the type through
 * ElementContainer and creates the class with Activator. The ...ByT variants skip that lookup and
 * use the generic argument T directly. The class is used only through static members.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils.Logger;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Core.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty;
using BasicControlProperty = TeacherAssistant.CoursewareEditor.PropertyGrid.View.BasicControlProperty;
using FileControl = TeacherAssistant.CoursewareEditor.PropertyGrid.View.FileControl;
using TeacherAssistant.CoursewareEditor.PropertyGrid.View.Combination;
using TeacherAssistant.CoursewareEditor.Cache;

namespace TeacherAssistant.CoursewareEditor.BasicElementsFactory
{
    /// <summary>
    /// T needs a parameterless constructor so the ...ByT methods can create it with new T(); the
    /// private constructor means callers never create factory instances.
    /// </summary>
    public class ElementFactory<T> where T : ElementBase, new()
    {
        private ElementFactory()
        {

        }

        /// <summary>
        /// The argument must be either a DesignerItemType or a DesignerItem; for any other object,
        /// including null, the cast yields null and reading ChildTypeExtend throws.
        /// </summary>
        public static ElementBase GetT(object type)
        {
            DesignerItemType designerItemType = DesignerItemType.Default;
            if (type is DesignerItemType)
            {
                designerItemType = (DesignerItemType)type;
            }
            else
            {
                designerItemType = (type as DesignerItem).ChildTypeExtend;
                // When a DesignerItem is passed, chemistry and physics tool items are built with
                // the Image element, so their own registered classes are not used on this path.
                if (designerItemType == DesignerItemType.ChemistryTool || designerItemType == DesignerItemType.PhysicalTool)
                {
                    designerItemType = DesignerItemType.Image;
                }
            }

            Type con = ElementContainer.getTypeBase(designerItemType);
            if (con != null)
            {
                try
                {
                    // Activator needs a public parameterless constructor on the registered class;
                    // any failure is logged and reported as null, just like an unregistered type.
                    return (ElementBase)Activator.CreateInstance(con);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the element.
        /// </summary>
        public static object CreateElementPropertyByT(object item, Courseware Course)
        {
            // Bypasses the registry: the element class is T itself, whatever the item's type.
            T t = new T();
            return t.InitProperty(item, Course);
        }

        public static object CreateElementProperty(object item, Courseware Course)
        {
            // GetT's null result for an unknown or failing type is not checked here, so that case
            // throws when InitProperty is called.
            return ElementFactory<T>.GetT(item).InitProperty(item, Course);
        }

        public static System.Windows.Controls.UserControl CreateElementCache(object item, Courseware Course)
        {
            // Builds the cacheable property control from the courseware alone; the item only
            // selects the element class.
            return ElementFactory<T>.GetT(item).InitPropertyCache(Course);
        }

        public static void CreateElementControlByT(Courseware Course, object para = null)
        {
            T t = new T();
            // Creates the control for T without any item; para is passed on as is.
            t.InitControl(Course, para);
        }

        public static void CreateElementControl(object item, Courseware Course, object para = null)
        {
            // Same lookup as CreateElementProperty, but calls InitControl, which returns nothing.
            ElementFactory<T>.GetT(item).InitControl(Course, para);
        }
    }
}
