/*
 * Observable collection that forwards PropertyChanged from each contained item through a single
 * ItemPropertyChanged event. OnCollectionChanged keeps hookedItems in step with the subscriptions.
 * On Reset it unhooks everything it had and rehooks the current contents; on other actions it
 * hooks new items and unhooks old ones. Bulk AddRange and Reset from the base class end with a
 * Reset event, so they go through the same path.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

#endregion

namespace System.Collections.ObjectModel {

  public class NotifyObservableCollection<T> : BulkObservableCollection<T> where T : INotifyPropertyChanged {

    public event EventHandler<PropertyChangedEventArgs> ItemPropertyChanged;

    /// <summary>
    /// Items this collection has subscribed to, kept so a Reset can unsubscribe them after Items
    /// has already been cleared.
    /// </summary>
    private readonly List<T> hookedItems = new List<T>();

    public NotifyObservableCollection() {
    }

    public NotifyObservableCollection(List<T> list) : base(list) {
      // The base constructor copies the list into Items without raising events, so a Reset is
      // raised here to hook the initial items.
      OnPropertyChanged(new PropertyChangedEventArgs("Count"));
      OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public NotifyObservableCollection(IEnumerable<T> collection) : base(collection) {
      OnPropertyChanged(new PropertyChangedEventArgs("Count"));
      OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
      if (e.Action == NotifyCollectionChangedAction.Reset) {
        foreach (T item in hookedItems) {
          item.PropertyChanged -= OnItemPropertyChanged;
        }
        hookedItems.Clear();
        // Null entries are skipped because they have no event to subscribe to.
        foreach (T item in Items) {
          if (item != null) {
            item.PropertyChanged += OnItemPropertyChanged;
            hookedItems.Add(item);
          }
        }
      } else {
        // Move puts the same item in both NewItems and OldItems, so it is hooked and then unhooked
        // and ends with exactly one subscription and one hookedItems entry.
        IList newItems = e.NewItems;
        if (newItems != null) {
          foreach (object newItem in newItems) {
            // The is check also filters out null, since a null reference is never an instance of
            // T.
            if (newItem is T) {
              ((T)newItem).PropertyChanged += OnItemPropertyChanged;
              hookedItems.Add((T)newItem);
            }
          }
        }
        IList oldItems = e.OldItems;
        if (oldItems != null) {
          foreach (object oldItem in oldItems) {
            if (oldItem is T) {
              ((T)oldItem).PropertyChanged -= OnItemPropertyChanged;
              hookedItems.Remove((T)oldItem);
            }
          }
        }
      }
      // Subscriptions are updated before listeners hear of the change, so a handler reacting to it
      // already receives events from new items.
      base.OnCollectionChanged(e);
    }

    protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) {
      // Copied to a local so the null check and the call use the same delegate even if a handler
      // unsubscribes in between.
      EventHandler<PropertyChangedEventArgs> handler = ItemPropertyChanged;
      if (handler != null) {
        handler(sender, e);
      }
    }

  }

}
