namespace TeacherAssistant.CoursewareEditor.Core.Alignment
{
	/// <summary>
	/// 定义对齐方式枚举
	/// </summary>
	public enum LocationAlignment
	{
		/// <summary>
		/// 不对齐
		/// </summary>
		None,
		/// <summary>
		/// 靠左对齐
		/// </summary>
		Left,
		/// <summary>
		/// 靠右对齐
		/// </summary>
		Right,
		/// <summary>
		/// 靠上对齐
		/// </summary>
		Top,
		/// <summary>
		/// 靠下对齐
		/// </summary>
		Bottom,
	}
}
