/*
 * Clears mouse capture for an element: it sets None, briefly takes element capture, then sets None
 * again, so nothing stays captured.
 */
#region Using Directives

using System.Windows.Input;

#endregion

namespace System.Windows {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class IInputElementExtensions {

    public static void ReleasePopupCapture(this IInputElement element) {
      Mouse.Capture(element, CaptureMode.None);
      Mouse.Capture(element, CaptureMode.Element);
      Mouse.Capture(element, CaptureMode.None);
    }

  }

}
