using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TeacherAssistant.CoursewareEditor.Core;
using TeacherAssistant.CoursewareEditor.Model;

namespace TeacherAssistant.CoursewareEditor.BasicElements.BasicControl
{
    public class TextBoxModel
    {
        private TextBoxBase _textBoxObj;

        public TextBoxBase TextBoxObj
        {
            get { return _textBoxObj; }
            set { _textBoxObj = value; }
        }

        public string CourseId { get; set; }
    }
    public class TextBoxUndoRedo
    {
        /// <summary>
        /// These lists are shared by every text box in the process; each entry keeps its course, and
        /// Undo and Redo act on the latest entry of the given course. Each entry stands for one step
        /// of that box's own undo stack, so the same box may appear many times.
        /// </summary>
        static List<TextBoxModel> UndoBoxList = new List<TextBoxModel>();
        static List<TextBoxModel> RedoBoxList = new List<TextBoxModel>();

        public static void PushUndoList(string courseId, TextBoxBase textBox)
        {
            UndoBoxList.Add(new TextBoxModel() { TextBoxObj = textBox, CourseId = courseId });
            //记录操作
            if(UndoRedoDelegateMethod.PushUndoMethod!=null)
                UndoRedoDelegateMethod.PushUndoMethod(courseId,UndoRedoType.TEXTBOXCHANGE,null);
        }
        public static void Undo(string courseId)
        {
            if (UndoBoxList != null && UndoBoxList.Count > 0)
            {
                // The entry moves to the redo list even when CanUndo is false, so each Undo call
                // uses up exactly one entry of the course, if it has one.
                TextBoxModel model = UndoBoxList.FindLast(x => x.CourseId == courseId);
                if (model == null) return;
                UndoBoxList.Remove(model);
                RedoBoxList.Add(model);
                if (model.TextBoxObj.CanUndo)
                {
                    model.TextBoxObj.Undo();
                }
            }
        }
        public static void Redo(string courseId)
        {
            if (RedoBoxList != null && RedoBoxList.Count > 0)
            {
                TextBoxModel model = RedoBoxList.FindLast(x => x.CourseId == courseId);
                if (model == null) return;
                RedoBoxList.Remove(model);
                UndoBoxList.Add(model);
                if (model.TextBoxObj.CanRedo)
                {
                    model.TextBoxObj.Redo();
                }
            }
        }
    }
}
