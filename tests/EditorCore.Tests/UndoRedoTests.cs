using System;
using System.Collections.Generic;
using System.Threading;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel;
using TeacherAssistant.CoursewareEditor.Core.UndoRedoControlAndModel.UndoRedoModelList;
using TeacherAssistant.CoursewareEditor.Interface;
using TeacherAssistant.CoursewareEditor.Model;
using Xunit;

namespace EditorCore.Tests
{
    public class UndoRedoTests
    {
        /// <summary>
        /// A model value recorded the way the editor's style models record theirs.
        /// </summary>
        private class Sample : ModelObject
        {
            private double _value;
            public double Value
            {
                get { return _value; }
                set { PushRevocation(this, _value, value, "Value"); _value = value; }
            }
        }

        [Fact]
        public void ModelChangesAreUndoneAndRedoneAndQuickChangesOfOneObjectMerge()
        {
            string course = "course_" + Guid.NewGuid().ToString("N");
            var reasons = new List<UndoRedoType>();
            UndoRedoDelegateMethod.AddToUndoManager listener = (id, type, items) => { if (id == course) reasons.Add(type); };
            UndoRedoDelegateMethod.PushUndoMethod += listener;
            ModelStack.IsPushStack = true;
            try
            {
                var a = new Sample { CourseID = course, IsPushStack = true };
                var b = new Sample { CourseID = course, IsPushStack = true };
                a.Value = 1;
                a.Value = 2;           // within 0.2 s of the first change: merged into one entry
                Thread.Sleep(250);
                a.Value = 3;           // later: an entry of its own
                b.Value = 5;

                // Only new entries are announced, as model-value changes.
                Assert.Equal(3, reasons.Count);
                Assert.All(reasons, r => Assert.Equal(UndoRedoType.ModelCommandUndoRedo, r));

                ModelUndoRedoManger.Undo(course);
                Assert.Equal(0, b.Value);
                ModelUndoRedoManger.Undo(course);
                Assert.Equal(2, a.Value);
                ModelUndoRedoManger.Undo(course);
                Assert.Equal(0, a.Value);
                ModelUndoRedoManger.Undo(course);   // nothing left: no change
                Assert.Equal(0, a.Value);

                ModelUndoRedoManger.Redo(course);
                Assert.Equal(2, a.Value);
                ModelUndoRedoManger.Redo(course);
                Assert.Equal(3, a.Value);
                Assert.Equal(3, reasons.Count);     // restoring records nothing new

                // After clearing, the course keeps no history.
                ModelUndoRedoManger.ClearUndoRedoList(course);
                ModelUndoRedoManger.Undo(course);
                Assert.Equal(3, a.Value);

                // A change outside recording or without a course is not kept.
                var c = new Sample { CourseID = "", IsPushStack = true };
                c.Value = 7;
                a.IsPushStack = false;
                a.Value = 9;
                ModelUndoRedoManger.Undo(course);
                ModelUndoRedoManger.Undo("");
                Assert.Equal(9, a.Value);
                Assert.Equal(7, c.Value);
            }
            finally
            {
                UndoRedoDelegateMethod.PushUndoMethod -= listener;
                ModelUndoRedoManger.ClearUndoRedoList(course);
            }
        }

        [Fact]
        public void ElementActionsUndoRedoAndANewActionDropsTheRedoSide()
        {
            var control = new UndoRedoControl();
            var arrangement = new ArrangementModel { RotateAngle = 30 };
            var first = new AngelChangedInArrangement { ArrangementModel = arrangement, OldValue = 0, NewValue = 30 };
            control.PushActionUndoActionList(first);
            arrangement.RotateAngle = 60;
            control.PushActionUndoActionList(new AngelChangedInArrangement { ArrangementModel = arrangement, OldValue = 30, NewValue = 60 });

            control.Undo();
            Assert.Equal(30, arrangement.RotateAngle);
            control.Undo();
            Assert.Equal(0, arrangement.RotateAngle);
            control.Redo();
            Assert.Equal(30, arrangement.RotateAngle);

            // A new action after an undo destroys what could still be redone.
            var other = new ArrangementModel();
            var next = new AngelChangedInArrangement { ArrangementModel = other, OldValue = 0, NewValue = 45 };
            control.PushActionUndoActionList(next);
            control.Redo();
            Assert.Equal(30, arrangement.RotateAngle);

            control.Undo();
            Assert.Equal(0, other.RotateAngle);
            control.Undo();
            Assert.Equal(0, arrangement.RotateAngle);
            first.SetChange();
            Assert.Equal(30, arrangement.RotateAngle);
        }
    }
}
