/*
 * Extension helpers for generic collections: adding many items, removing by predicate and wrapping
 * a list read-only.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

#endregion

namespace System.Collections.Generic {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public static class ICollectionGenericExtensions {

    /// <summary>
    /// Adds items one at a time through Add and returns the same collection, so calls can chain.
    /// </summary>
    public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) {
      foreach (T item in items) {
        collection.Add(item);
      }
      return collection;
    }

    /// <summary>
    /// Only the first match is removed. Returns false when nothing matches.
    /// </summary>
    public static bool Remove<T>(this ICollection<T> collection, Func<T, bool> predicate) {
      foreach (T item in collection) {
        if (predicate(item)) {
          // Returning straight after Remove ends the foreach before its enumerator moves over the
          // changed collection, which would throw for collections such as List<T>.
          return collection.Remove(item);
        }
      }
      return false;
    }

    /// <summary>
    /// Wraps the list rather than copying it, so later changes to the list show through the
    /// wrapper.
    /// </summary>
    public static ReadOnlyCollection<T> AsReadOnly<T>(this IList<T> list) {
      return new ReadOnlyCollection<T>(list);
    }

  }

}
