using System.Collections.Generic;
using Xunit;

namespace MireRa.Tests
{
    public class ICollectionGenericExtensionsTests
    {
        [Fact]
        public void RemoveWithPredicateRemovesOnlyARealMatch()
        {
            ICollection<int> numbers = new List<int> { 0, 1, 2, 3 };
            Assert.False(numbers.Remove(n => n > 5));
            Assert.Equal(new[] { 0, 1, 2, 3 }, numbers);
            Assert.True(numbers.Remove(n => n > 1));
            Assert.Equal(new[] { 0, 1, 3 }, numbers);
        }
    }
}
