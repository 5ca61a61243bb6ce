/*
 * Keeps a two-list undo and redo history of ActionModelBase records for one course. New records
 * enter through the two Push methods. Each Push appends the record to the undo list, reports it to
 * UndoRedoDelegateMethod.PushUndoMethod with the course id and a record kind, and then destroys
 * and drops all redo records, because a new edit ends the redo branch. Undo and Redo move the
 * newest record from one list to the other before replaying it, so an undone record can be redone
 * and undone again. SetCourseId must run before pushes are reported.
 */
using System.Collections.Generic;
using System.Windows;
using TeacherAssistant.CoursewareEditor.Model.Interface;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using TeacherAssistant.CoursewareEditor.PageManager;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.Model;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Core;

namespace TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel
{
    public class UndoRedoControl
    {
		/// <summary>
		/// The newest record is at the end of each list, and Undo and Redo take from there.
		/// </summary>
		private List<ActionModelBase> UndoList = new List<ActionModelBase>();
		private List<ActionModelBase> RedoList = new List<ActionModelBase>();
		private string CourseId = string.Empty;
		/// <summary>
		/// Does nothing on an empty list. Example: with undo list [A, B], B moves to the redo list,
		/// leaving [A], and then B.Undo runs.
		/// </summary>
		public void Undo()
		{
			if(UndoList.Count!=0)
			{
				ActionModelBase undomodel = UndoList[UndoList.Count-1];
				UndoList.Remove(undomodel);
				RedoList.Add(undomodel);
				undomodel.Undo();
			}
		}
		public void Redo()
		{
			if(RedoList.Count!=0)
			{
				ActionModelBase redomodel = RedoList[RedoList.Count-1];
				RedoList.Remove(redomodel);
				UndoList.Add(redomodel);
				redomodel.Redo();
			}
		}
		/// <summary>
		/// While the id is empty, pushes are still recorded but PushUndoMethod is not called.
		/// </summary>
		public void SetCourseId(string courseId)
		{
			CourseId = courseId;
		}
		/// <summary>
		/// Differs from PushPageManagerUndoActionList only in reporting UndoRedoEventMethod instead
		/// of UndoRedoPageMethod.
		/// </summary>
		public void PushActionUndoActionList(ActionModelBase actionModelBase)
		{
			UndoList.Add(actionModelBase);
			if (UndoRedoDelegateMethod.PushUndoMethod != null && !string.IsNullOrEmpty(CourseId))
			{
				UndoRedoDelegateMethod.PushUndoMethod(CourseId, UndoRedoType.UndoRedoEventMethod, null);
			}
			
			ClearRedoList();
		}

		public void PushPageManagerUndoActionList(ActionModelBase actionModelBase)
		{
			UndoList.Add(actionModelBase);
			if (UndoRedoDelegateMethod.PushUndoMethod != null && !string.IsNullOrEmpty(CourseId))
			{
				UndoRedoDelegateMethod.PushUndoMethod(CourseId, UndoRedoType.UndoRedoPageMethod, null);
			}
			ClearRedoList();
		}

		/// <summary>
		/// Each dropped record gets Destroy so it releases the pages, models and delegates it
		/// holds.
		/// </summary>
		private void ClearRedoList()
		{
			if(RedoList!=null && RedoList.Count!=0)
			{
				foreach (ActionModelBase item in RedoList)
				{
					item.Destroy();
				}
				RedoList.Clear();
			}
		}

		/// <summary>
		/// Destroys every record in both lists and empties them, so nothing can be undone or redone
		/// afterwards.
		/// </summary>
		public void ClearAllList()
		{
			if (RedoList != null && RedoList.Count != 0)
			{
				foreach (ActionModelBase item in RedoList)
				{
					item.Destroy();
				}
				RedoList.Clear();
			}
			if (UndoList != null && UndoList.Count != 0)
			{
				foreach (ActionModelBase item in UndoList)
				{
					item.Destroy();
				}
				UndoList.Clear();
			}
		}
    }
}
