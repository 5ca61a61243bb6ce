/*
 * Fluent helpers for WPF collection views. Each method changes sorting, grouping or filtering on
 * the view and returns the same view, so calls chain. Reset variants clear existing group
 * descriptions first, while Add variants append to them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Data;

#endregion

namespace System.ComponentModel {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class ICollectionViewExtensions {

    /// <summary>
    /// Appends to existing sort descriptions; earlier ones keep priority, so this one only orders
    /// items that tie on them.
    /// </summary>
    public static ICollectionView AddSortDescription(this ICollectionView view, string propertyName, ListSortDirection direction = ListSortDirection.Ascending) {
      view.SortDescriptions.Add(new SortDescription(propertyName, direction));
      return view;
    }

    public static ICollectionView ResetGroupDescriptions(this ICollectionView view, params GroupDescription[] groupDescriptions) {
      view.GroupDescriptions.Clear();
      // Goes through the generic AddRange extension, so one change notification fires per
      // description rather than one for the batch.
      view.GroupDescriptions.AddRange(groupDescriptions);
      return view;
    }

    public static ICollectionView AddGroupDescriptions(this ICollectionView view, params GroupDescription[] groupDescriptions) {
      view.GroupDescriptions.AddRange(groupDescriptions);
      return view;
    }

    /// <summary>
    /// Each name becomes a PropertyGroupDescription; the first name gives the outermost grouping
    /// level.
    /// </summary>
    public static ICollectionView ResetGroupDescriptions(this ICollectionView view, params string[] propertyNames) {
      view.GroupDescriptions.Clear();
      foreach (string propertyName in propertyNames) {
        view.GroupDescriptions.Add(new PropertyGroupDescription(propertyName));
      }
      return view;
    }

    public static ICollectionView AddGroupDescriptions(this ICollectionView view, params string[] propertyNames) {
      foreach (string propertyName in propertyNames) {
        view.GroupDescriptions.Add(new PropertyGroupDescription(propertyName));
      }
      return view;
    }

    /// <summary>
    /// Replaces any earlier filter; passing null removes filtering.
    /// </summary>
    public static ICollectionView SetFilter(this ICollectionView view, Predicate<object> filter) {
      view.Filter = filter;
      return view;
    }

    public static ICollectionView ResetGroupDescriptions<T>(this ICollectionView view) where T : GroupDescription, new() {
      view.GroupDescriptions.Clear();
      view.GroupDescriptions.Add(new T());
      return view;
    }

    public static ICollectionView AddGroupDescription<T>(this ICollectionView view) where T : GroupDescription, new() {
      view.GroupDescriptions.Add(new T());
      return view;
    }

    /// <summary>
    /// Clears only the filter, and only when the view is a CollectionView; other ICollectionView
    /// implementations are left as they are.
    /// </summary>
    public static void Release(this ICollectionView view) {
      CollectionView collectionView = view as CollectionView;
      if (collectionView != null) {
        collectionView.Filter = null;
      }
    }

  }

}
