using System;
using TeacherAssistant.CoursewareEditor.Model;
using Xunit;

namespace EditorCore.Tests
{
    public class ModelStackTests
    {
        private class Sample : ModelObject
        {
            public double Width { get; set; }
            public double Height { get; set; }
        }

        private static ModelValue Change(Sample obj, string property, double oldValue, double newValue)
        {
            return new ModelValue { Obj = obj, PropertyName = property, OldValue = oldValue, NewValue = newValue, PushTime = DateTime.Now };
        }

        [Fact]
        public void QuickChangesOfTwoPropertiesOfOneObjectAreUndoneEach()
        {
            ModelStack.IsPushStack = true;
            var stack = new ModelStack();
            var sample = new Sample { Width = 10, Height = 20 };

            stack.PushUndoList(Change(sample, "Width", 0, 10));
            stack.PushUndoList(Change(sample, "Height", 0, 20));

            stack.Undo();
            stack.Undo();
            Assert.Equal(0, sample.Width);
            Assert.Equal(0, sample.Height);

            stack.Redo();
            stack.Redo();
            Assert.Equal(10, sample.Width);
            Assert.Equal(20, sample.Height);
        }

        [Fact]
        public void ANewChangeAfterUndoDropsWhatCouldBeRedone()
        {
            ModelStack.IsPushStack = true;
            var stack = new ModelStack();
            var sample = new Sample { Width = 10 };

            stack.PushUndoList(Change(sample, "Width", 0, 10));
            stack.Undo();
            sample.Height = 5;
            stack.PushUndoList(Change(sample, "Height", 0, 5));

            stack.Redo();
            Assert.Equal(0, sample.Width);
        }
    }
}
