/*
 * Observable collection that can add many items while raising one change notification instead of
 * one per item.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

#endregion

namespace System.Collections.ObjectModel {

  public class BulkObservableCollection<T> : ObservableCollection<T> {

    public BulkObservableCollection() {
    }

    public BulkObservableCollection(List<T> list) : base(list) {
    }

    public BulkObservableCollection(IEnumerable<T> collection) : base(collection) {
    }

    public void AddRange(IEnumerable<T> items) {
      // Writing to the inner Items list through the generic AddRange extension raises no per-item
      // events, so Count, the indexer and a single Reset are announced afterwards.
      Items.AddRange(items);
      OnPropertyChanged(new PropertyChangedEventArgs("Count"));
      OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void Reset(IEnumerable<T> items) {
      // Clearing Items raises nothing; the one Reset raised by AddRange covers both the clear and
      // the new items, even when items is empty.
      Items.Clear();
      AddRange(items);
    }

  }

}
