namespace TeacherAssistant.CoursewareEditor.Core.Alignment
{
	/// <summary>
	/// 定义对齐方式枚举
	/// </summary>
	public enum AlignDirection
	{
		/// <summary>
		/// 靠左对齐
		/// </summary>
		Left,
		/// <summary>
		/// 靠右对齐
		/// </summary>
		Right,
		/// <summary>
		/// 水平居中对齐
		/// </summary>
		HorizontalCenters,
		/// <summary>
		/// 靠上对齐
		/// </summary>
		Top,
		/// <summary>
		/// 靠下对齐
		/// </summary>
		Bottom,
		/// <summary>
		/// 垂直居中对齐
		/// </summary>
		VerticalCenters,
		/// <summary>
		/// 水平分布
		/// </summary>
		DistributeHorizontal,
		/// <summary>
		/// 垂直分布
		/// </summary>
		DistributeVertical,
	}
}
