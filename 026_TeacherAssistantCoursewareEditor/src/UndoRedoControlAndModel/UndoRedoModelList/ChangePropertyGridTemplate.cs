/*
 * Records a change of the style chosen for an item in the property grid. It stores the target, its
 * template kind and the old and new StylesItemModel. It replays by passing one of the two styles
 * to the SetDataProperty delegate that the caller supplies. Nothing is applied here; the delegate
 * decides how the style reaches the item.
 */
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model.BasicControlProperty;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList
{
    public class ChangePropertyGridTemplate : ActionModelBase
    {
		private ITempleteInPropertyGrid _data;

		public ITempleteInPropertyGrid Data
		{
			get { return _data; }
			set { _data = value; }
		}

		private PropertyGridTemplateType _dataType;

		public PropertyGridTemplateType DataType
		{
			get { return _dataType; }
			set { _dataType = value; }
		}
		private StylesItemModel _oldItemModel;

		public StylesItemModel OldItemModel
		{
			get { return _oldItemModel; }
			set { _oldItemModel = value; }
		}

		private StylesItemModel _newItemModel;

		public StylesItemModel NewItemModel
		{
			get { return _newItemModel; }
			set { _newItemModel = value; }
		}

		public delegate void SetDataPropertyDelegate(ITempleteInPropertyGrid data,StylesItemModel itemModel,PropertyGridTemplateType dataType);
		public SetDataPropertyDelegate SetDataProperty;

		/// <summary>
		/// A null old style means there is nothing to restore, so Undo does nothing.
		/// </summary>
		/// <summary>
		/// Sets the model to the newest data of this record, as Redo does.
		/// </summary>
		public override void SetChange()
		{
		    Redo();
		}

		public override void Undo()
		{
			if (SetDataProperty != null && Data!=null && OldItemModel!=null)
			{
				SetDataProperty(Data, OldItemModel,DataType);
			}
		}

		/// <summary>
		/// Needs the delegate, the target and a new style; if any of them is null, the call is
		/// skipped without notice.
		/// </summary>
		public override void Redo()
		{
			if (SetDataProperty != null && Data != null && NewItemModel != null)
			{
				SetDataProperty(Data, NewItemModel,DataType);
			}
		}

		/// <summary>
		/// After Destroy, both Undo and Redo do nothing, since Data and the delegate are null.
		/// </summary>
		public override void Destroy()
		{
			Data = null;
			OldItemModel = null;
			NewItemModel = null;
			SetDataProperty = null;
		}
    }
}
