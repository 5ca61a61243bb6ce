/*
 * Typed wrappers over Dispatcher.BeginInvoke and Invoke that pass one argument of type T to the
 * delegate, so callers need not build the object array themselves.
 */
#region Using Directives

using System;

#endregion

namespace System.Windows.Threading {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class DispatcherExtensions {

    public static DispatcherOperation BeginInvoke<T>(this Dispatcher dispatcher, Action<T> action, T args) {
      // The argument goes into a one-element array, so a null args still arrives as one null
      // argument, not as an empty argument list.
      return dispatcher.BeginInvoke(action, new object[] { args });
    }

    public static DispatcherOperation BeginInvoke<T>(this Dispatcher dispatcher, Action<T> action, DispatcherPriority priority, T args) {
      return dispatcher.BeginInvoke(action, priority, new object[] { args });
    }

    /// <summary>
    /// Waits until the delegate has run on the dispatcher thread, whereas BeginInvoke returns a
    /// DispatcherOperation at once.
    /// </summary>
    public static void Invoke<T>(this Dispatcher dispatcher, Action<T> action, T args) {
      dispatcher.Invoke(action, new object[] { args });
    }

    public static void Invoke<T>(this Dispatcher dispatcher, Action<T> action, DispatcherPriority priority, T args) {
      dispatcher.Invoke(action, priority, new object[] { args });
    }

  }

}
