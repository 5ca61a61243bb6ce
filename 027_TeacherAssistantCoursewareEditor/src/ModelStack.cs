/*
 * Keeps the undo and redo history of property changes for one course in two lists whose last item
 * is the top. PushUndoList records a change and merges rapid edits of the same property. Undo and
 * Redo move the top entry across and write its old or new value back by reflection on the property
 * name. Nothing is recorded unless the static IsPushStack, which all instances share, is true.
 */
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.Model
{
    public class ModelStack
    {
        /// <summary>
        /// 撤销列表
        /// </summary>
        private List<ModelValue> ModelUndoList = new List<ModelValue>();

        /// <summary>
        /// 重做列表
        /// </summary>
        private List<ModelValue> ModelRedoList = new List<ModelValue>();

        /// <summary>
        /// 是否入撤销与重做栈
        /// </summary>
        public static bool IsPushStack;

        /// <summary>
        /// 将数据推入撤销栈
        /// </summary>
        public void PushUndoList(ModelValue modelValue)
        {
            // While the shared gate is false the change is dropped, and the redo list is kept.
            if (!IsPushStack)
            {
                return;
            }
            // Any recorded change empties the redo list, even one that is merged below.
            ModelRedoList.Clear();
            if (ModelUndoList != null && ModelUndoList.Count > 0)
            {
                //如果操作的还是一个数据 并且上个操作的时间  与现在的时间的毫秒 小于200 修改上个
                if (ModelUndoList[ModelUndoList.Count - 1].Obj.Equals(modelValue.Obj)
                    && ModelUndoList[ModelUndoList.Count - 1].PropertyName == modelValue.PropertyName)
                {
                    //如果是上一个操作
                    if (modelValue.PushTime < ModelUndoList[ModelUndoList.Count - 1].PushTime.AddSeconds(0.2))
                    {
                        // Merging keeps the entry's OldValue, so one undo returns to the value
                        // before the whole burst. PushTime is refreshed each time, so pushes at 0,
                        // 0.15 and 0.3 seconds all merge, since each is within 0.2 seconds of the
                        // one before.
                        ModelUndoList[ModelUndoList.Count - 1].NewValue = modelValue.NewValue;
                        ModelUndoList[ModelUndoList.Count - 1].PushTime = modelValue.PushTime;
                        return;
                    }
                }
            }
			ModelUndoList.Add(modelValue);
			// Only a newly added entry notifies the hook; merged edits do not.
			if (UndoRedoDelegateMethod.PushUndoMethod != null)
			{
				UndoRedoDelegateMethod.PushUndoMethod(modelValue.Obj.CourseID, UndoRedoType.ValueChanged);
			}
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public void Undo()
        {
            // Pushing a new entry clears the redo list, so redo cannot reapply entries after a
            // fresh change.
            if (ModelUndoList != null && ModelUndoList.Count > 0)
            {
                ModelValue modelVailue = ModelUndoList[ModelUndoList.Count - 1];
                ModelUndoList.Remove(modelVailue);
                ModelRedoList.Add(modelVailue);
                System.Reflection.PropertyInfo pi = modelVailue.Obj.GetType().GetProperty(modelVailue.PropertyName);
                // The object's own IsPushStack is cleared during the reflective write and set to
                // true afterwards, whatever it held before.
                modelVailue.Obj.IsPushStack = false;
                pi.SetValue(modelVailue.Obj, modelVailue.OldValue, null);
                modelVailue.Obj.IsPushStack = true;
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        public void Redo()
        {
            if (ModelRedoList != null && ModelRedoList.Count > 0)
            {
                ModelValue modelVailue = ModelRedoList[ModelRedoList.Count - 1];
                ModelRedoList.Remove(modelVailue);
                ModelUndoList.Add(modelVailue);
                System.Reflection.PropertyInfo pi = modelVailue.Obj.GetType().GetProperty(modelVailue.PropertyName);
                modelVailue.Obj.IsPushStack = false;
                pi.SetValue(modelVailue.Obj, modelVailue.NewValue, null);
                modelVailue.Obj.IsPushStack = true;
            }
        }

        /// <summary>
        /// 重置撤销重做列表
        /// </summary>
        public void ClearUndoRedoList()
        {
            ModelUndoList.Clear();
            ModelRedoList.Clear();
        }
    }
}
