/*
 * Converts between Color and an int packed with red in the low byte, green next and blue in the
 * third byte.
 */
namespace System.Windows.Media {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class ColorExtensions {

    public static int ToRGB(this Color color) {
      // Example: R=1, G=2, B=3 gives 0x030201; alpha is dropped.
      return color.R | (color.G << 8) | (color.B << 16);
    }

    public static Color FromRGB(this int value) {
      // Unpacking always sets alpha to 255 and ignores any bits above the third byte.
      return Color.FromArgb(255, (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF), (byte)((value >> 16) & 0xFF));
    }

  }

}
