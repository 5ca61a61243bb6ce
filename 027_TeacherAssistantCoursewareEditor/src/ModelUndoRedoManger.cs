/*
 * Routes undo and redo requests to one ModelStack per course ID, held in a static dictionary
 * shared by the whole process. A stack is created on the first push for an ID and discarded by
 * ClearUndoRedoList, so the next push for that ID starts an empty history.
 */
using System.Collections.Generic;
using System.Linq;

namespace TeacherAssistant.CoursewareEditor.Model
{
    public class ModelUndoRedoManger
    {
        /// <summary>
        /// 控件撤销重栈列表
        /// key 以CourseId区分
        /// </summary>
        private static Dictionary<string, ModelStack> ModelUndoRedoDictionary = new Dictionary<string, ModelStack>();

        /// <summary>
        /// 将数据推入撤销栈
        /// </summary>
        public static void PushUndoList(ModelValue modelValue)
        {
            string courseID = modelValue.Obj.CourseID;
            // Changes whose object has a null or empty course ID are not recorded anywhere.
            if (!string.IsNullOrEmpty(courseID))
            {
                if (!ModelUndoRedoDictionary.Keys.Contains(courseID))
                {
                    ModelUndoRedoDictionary.Add(courseID, new ModelStack());

                }
                ModelStack model = ModelUndoRedoDictionary[courseID];

                model.PushUndoList(modelValue);


            }

        }

        /// <summary>
        /// 撤销
        /// </summary>
        public static void Undo(string courseId)
        {
            // An ID with no pushed changes yet, or one just cleared, makes Undo and Redo do
            // nothing.
            if (ModelUndoRedoDictionary.Keys.Contains(courseId))
            {
                ModelUndoRedoDictionary[courseId].Undo();
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        public static void Redo(string courseId)
        {
            if (ModelUndoRedoDictionary.Keys.Contains(courseId))
            {
                ModelUndoRedoDictionary[courseId].Redo();
            }
        }

        /// <summary>
        /// 重置撤销重做列表
        /// </summary>
        /// <param name="courseId">制定ID的撤销重做列表</param>
        public static void ClearUndoRedoList(string courseId)
        {
            if (ModelUndoRedoDictionary.Keys.Contains(courseId))
            {
                ModelUndoRedoDictionary[courseId].ClearUndoRedoList();
                // Removing the entry, not just emptying it, frees the stack; a later push rebuilds
                // it.
                ModelUndoRedoDictionary.Remove(courseId);
            }

            if (ModelUndoRedoDictionary.Keys.Count == 0)
            {
                ModelUndoRedoDictionary.Clear();
            }
        }
    }
}
