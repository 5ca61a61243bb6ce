using System.Windows;
using TeacherAssistant.CoursewareEditor.Core;
using Xunit;

namespace EditorCore.Tests
{
    public class BoundsTests
    {
        [Fact]
        public void RotatedElementsTakeTheRectangleAroundTheirTurnedCorners()
        {
            // Not rotated: the element's own rectangle.
            Assert.Equal(new Rect(30, 40, 100, 50), RotatedBounds.Get(30, 40, 100, 50, 0));
            // A quarter turn about the centre swaps the sides around the same centre (80, 65).
            AssertRect(new Rect(55, 15, 50, 100), RotatedBounds.Get(30, 40, 100, 50, 90));
            // A full turn and a half turn keep the rectangle.
            AssertRect(new Rect(30, 40, 100, 50), RotatedBounds.Get(30, 40, 100, 50, -180));
            // 45 degrees of a 100 x 100 square: sides of 100 * sqrt(2), same centre.
            double side = 100 * System.Math.Sqrt(2);
            AssertRect(new Rect(50 - side / 2, 50 - side / 2, side, side), RotatedBounds.Get(0, 0, 100, 100, 45));
            // An element not yet placed on the canvas counts from its origin.
            Assert.Equal(new Rect(0, 0, 10, 20), RotatedBounds.Get(double.NaN, double.NaN, 10, 20, 0));
        }

        private static void AssertRect(Rect expected, Rect actual)
        {
            Assert.Equal(expected.X, actual.X, 6);
            Assert.Equal(expected.Y, actual.Y, 6);
            Assert.Equal(expected.Width, actual.Width, 6);
            Assert.Equal(expected.Height, actual.Height, 6);
        }
    }
}
