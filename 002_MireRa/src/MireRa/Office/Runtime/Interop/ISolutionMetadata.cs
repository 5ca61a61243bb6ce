/*
 * Imports a COM interface by its GUID as an IUnknown-derived vtable. The runtime maps members to
 * native slots by declaration order, so reordering or inserting members would send calls to the
 * wrong native methods.
 */
#region Using Directives

using System.Runtime.InteropServices;

#endregion

namespace MireRa.Office.Runtime.Interop {

  [ComImport]
  [Guid("fcd0d583-5445-493c-afa3-caed0a918242")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  internal interface ISolutionMetadata {

    string MetadataKey { get; }

    string SolutionID { get; }

    string CustomizationID { get; }

    bool IsDirty { get; }

    object GetNamedValue(string name);

    void SetNamedValue(string name, object value);

    void CommitChanges();

    void Clear();

  }

}
