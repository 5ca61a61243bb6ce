using TeacherAssistant.Marking.Model;
using Xunit;

namespace Marking.Tests
{
    public class ScorePointTests
    {
        [Fact]
        public void CancelEditWithoutPendingEditKeepsTheScores()
        {
            var points = new ScorePointCollection { new ScorePoint(), new ScorePoint() };
            points[0].Current = 2;
            points[1].Current = 1.5;

            // A sheet marked without BeginEdit, left for review.
            points.CancelEdit();
            Assert.Equal(3.5, points.TotalScore);

            // A submitted edit, then cancelled.
            points.BeginEdit();
            points[0].Current = 3;
            points.EndEdit();
            points.CancelEdit();
            Assert.Equal(3, points[0].Current);
            Assert.Equal(4.5, points.TotalScore);

            points.BeginEdit();
            points[1].Current = 0;
            points.CancelEdit();
            Assert.Equal(1.5, points[1].Current);
        }
    }
}
