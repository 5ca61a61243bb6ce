/*
 * Reports whether an assembly counts as 64-bit by asking its manifest module.
 */
namespace System.Reflection {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class AssemblyExtensions {

    public static bool Is64BitProgram(this Assembly assembly) {
      return assembly.ManifestModule.Is64BitProgram();
    }

  }

}
