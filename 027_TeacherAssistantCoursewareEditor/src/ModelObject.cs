/*
 * Records property changes of models for undo. Derived setters pass the old and new values to
 * PushRevocation; while IsPushStack is set and the values differ, it sends a ModelValue snapshot
 * holding the model, both values, the property name and the time to ModelUndoRedoManger.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model
{
    /// <summary>
    /// 模型基类
    /// </summary>
    public class ModelObject : ObservableObject
    {
        private string _courseID=string.Empty;
        public string CourseID { get { return _courseID; } set { _courseID = value; } }
        /// <summary>
        /// Off by default, so nothing is recorded until a caller sets it to true.
        /// </summary>
        private bool _isPushStack;
        public bool IsPushStack { get { return _isPushStack; } set { _isPushStack = value; } }

        /// <summary>
        /// 数据对象新值和旧值判断，如果不相等，将数据对象放置到堆栈对像中
        /// </summary>
        /// <param name="oldValue">数据对象旧值</param>
        /// <param name="newValue">数据对象新值</param>
        /// <param name="propertyName">被更改属性字符串</param>
        public void PushRevocation(ModelObject model, object oldValue, object newValue, string propertyName)
        {
            if (oldValue == null && newValue == null)
            {
                return;
            }
            if (IsPushStack)
            {
                // Values are compared by their ToString text, so distinct objects that print the
                // same text push nothing, while a null on only one side always pushes.
                if (oldValue == null || newValue == null || oldValue.ToString() != newValue.ToString())
                {
                    ModelValue modelValue = new ModelValue
                    {
                        Obj = model,
                        OldValue = oldValue,
                        NewValue = newValue,
                        PropertyName = propertyName,
                        PushTime = DateTime.Now
                    };
                    ModelUndoRedoManger.PushUndoList(modelValue);
                }

            }
        }
    }
}
