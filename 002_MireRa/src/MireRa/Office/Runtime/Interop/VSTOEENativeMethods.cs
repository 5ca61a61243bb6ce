using System.Runtime.InteropServices;

namespace MireRa.Office.Runtime.Interop
{
    /// <summary>
    /// Functions of the VSTO runtime's execution engine (VSTOEE.dll).
    /// </summary>
    internal static class VSTOEENativeMethods
    {
        [DllImport("VSTOEE.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        internal static extern ISolutionMetadata GetSolutionMetadata(string deploymentManifest);
    }
}
