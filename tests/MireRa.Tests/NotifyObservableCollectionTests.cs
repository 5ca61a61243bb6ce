using System.Collections.ObjectModel;
using System.ComponentModel;
using Xunit;

namespace MireRa.Tests
{
    public class NotifyObservableCollectionTests
    {
        class Item : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public void Change() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }

        [Fact]
        public void AddRangeForwardsEachChangeOfAnEarlierItemOnce()
        {
            var first = new Item();
            var collection = new NotifyObservableCollection<Item> { first };
            collection.AddRange(new[] { new Item() });
            int count = 0;
            collection.ItemPropertyChanged += (s, e) => count++;

            first.Change();

            Assert.Equal(1, count);
        }

        [Fact]
        public void ClearedItemsNoLongerForwardChanges()
        {
            var item = new Item();
            var collection = new NotifyObservableCollection<Item> { item };
            int count = 0;
            collection.ItemPropertyChanged += (s, e) => count++;

            collection.Clear();
            item.Change();

            Assert.Equal(0, count);
        }
    }
}
