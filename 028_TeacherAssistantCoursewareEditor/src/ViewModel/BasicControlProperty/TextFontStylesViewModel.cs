/*
 * Holds a styles item model and a style template view model, passing each property's name to the
 * inherited Notify call whenever either is assigned.
 */
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.Core;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.PropertyGrid.ViewModel.BasicControlProperty
{
    public class TextFontStylesViewModel : ObservableObject
    {
        #region Field
        TeacherAssistant.CoursewareEditor.Model.StylesItemModel _stylesItemModel;
        StyleTemplateViewModel _stylesTemplateVM;
        #endregion

        #region Property
        public TeacherAssistant.CoursewareEditor.Model.StylesItemModel StylesItemModel
        {
            get
            {
                // Creates an empty model on first read, so this getter never returns null; if null
                // is assigned later, the next read silently replaces it with a fresh model without
                // calling Notify.
                if (_stylesItemModel == null)
                {
                    _stylesItemModel = new Model.StylesItemModel();
                }
                return _stylesItemModel;
            }
            set
            {
                _stylesItemModel = value;
                Notify("StylesItemModel");
            }
        }

        /// <summary>
        /// Unlike StylesItemModel, this has no default and returns null until assigned.
        /// </summary>
        public StyleTemplateViewModel StylesTemplateVM
        {
            get
            {
                return _stylesTemplateVM;
            }
            set
            {
                _stylesTemplateVM = value;
                Notify("StylesTemplateVM");
            }
        }
        #endregion

        public TextFontStylesViewModel()
        {
        }
    }
}
