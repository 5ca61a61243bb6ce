/*
 * Exposes an element's fixed ID, its settable parent ID and group flag.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.Core
{
	public interface IGroupable
	{
		Guid ID { get; }
		Guid ParentID { get; set; }
		bool IsGroup { get; set; }
	}
}
