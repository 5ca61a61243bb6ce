/*
 * Decides bitness from the module's PE header; any machine other than I386 counts as 64-bit.
 */
namespace System.Reflection {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class ModuleExtensions {

    public static bool Is64BitProgram(this Module module) {
      PortableExecutableKinds peKind;
      ImageFileMachine machine;
      module.GetPEKind(out peKind, out machine);
      if (machine != ImageFileMachine.I386) {
        return true;
      }
      // An I386 image counts only when its kind is exactly ILOnly or PE32Plus; ILOnly combined
      // with Required32Bit compares unequal and gives false.
      return peKind == PortableExecutableKinds.ILOnly || peKind == PortableExecutableKinds.PE32Plus;
    }

  }

}
