/*
 * Records one property change: the object, the property name, the old and new value, and the time
 * it was pushed. ModelStack writes OldValue or NewValue back by reflection on PropertyName. While
 * it merges rapid edits, it overwrites NewValue and PushTime of an entry already on the stack.
 */
using System;

namespace TeacherAssistant.CoursewareEditor.Model
{
	public class ModelValue
	{
		private ModelObject obj;
		private object oldValue;
		private object newValue;
		private string propertyName; //属性名称
		private DateTime pushTime; //入栈时间

        /// <summary>
        /// 修改的对象
        /// </summary>
		public ModelObject Obj
		{
			get { return obj; }
			set { obj = value; }
		}
        /// <summary>
        /// 修改前的值
        /// </summary>
		public object OldValue
		{
			get { return oldValue; }
			set { oldValue = value; }
		}
        /// <summary>
        /// 修改后的值
        /// </summary>
		public object NewValue
		{
			get { return newValue; }
			set { newValue = value; }
		}
        /// <summary>
        /// 属性名
        /// </summary>
		public string PropertyName
		{
			get { return propertyName; }
			set { propertyName = value; }
		}
        /// <summary>
        /// 入栈时间
        /// </summary>
		public DateTime PushTime
		{
			get { return pushTime; }
			set { pushTime = value; }
		}
	}
}
