/*
 * Helpers that give back a Freezable in frozen form: one freezes the object itself when it can,
 * the other returns a frozen copy.
 */
#region Using Directives

using System;

#endregion

namespace System.Windows {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class FreezableExtensions {

    public static T Frozen<T>(this T freezable) where T : Freezable {
      if (freezable == null) {
        throw new ArgumentNullException("freezable");
      }
      // An object that cannot freeze is returned unfrozen without error, so the result may still
      // be changeable.
      if (freezable.CanFreeze) {
        freezable.Freeze();
      }
      return freezable;
    }

    public static T AsFrozen<T>(this T freezable) where T : Freezable {
      if (freezable == null) {
        throw new ArgumentNullException("freezable");
      }
      // GetAsFrozen returns a frozen copy and leaves the original object as it was.
      return (T)freezable.GetAsFrozen();
    }

  }

}
