/*
 * Holds one static hook that ModelStack calls with the course ID and the reason whenever it adds a
 * new undo entry.
 */
using TeacherAssistant.CoursewareEditor.Interface;
using System.Collections.Generic;
namespace TeacherAssistant.CoursewareEditor.Model
{
	public class UndoRedoDelegateMethod
	{
		public delegate void AddToUndoManager(string s, UndoRedoType type, List<ISelectable> currentSelect = null); // type是撤销的原因
		public static AddToUndoManager PushUndoMethod;
		
	}
}
