/*
 * SafeHandle for a library handle where zero marks an invalid handle. On release it frees the
 * library once through FreeLibrary and sets the handle back to zero.
 */
#region Using Directives

using System;
using System.Security.Permissions;

#endregion

namespace System.Runtime.InteropServices {

  [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
  [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
  public sealed class SafeModuleHandle : SafeHandle {

    public SafeModuleHandle() : base(IntPtr.Zero, true) {
    }

    public override bool IsInvalid {
      get {
        return handle == IntPtr.Zero;
      }
    }

    protected override bool ReleaseHandle() {
      // Starts true, so a handle that is already zero counts as released.
      bool released = true;
      if (handle != IntPtr.Zero) {
        released = SafeNativeMethods.FreeLibrary(handle);
        handle = IntPtr.Zero;
      }
      return released;
    }

  }

}
