using Microsoft.Win32;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// Office installation checks.
    /// </summary>
    public static class OfficeHelper
    {
        /// <summary>
        /// Whether the Office program for the document type (Word, Excel or Ppt) is registered on
        /// this machine.
        /// </summary>
        public static bool ExistsRegedits(string docType)
        {
            string progId;
            switch (docType)
            {
                case "Word": progId = "Word.Application"; break;
                case "Excel": progId = "Excel.Application"; break;
                case "Ppt": progId = "PowerPoint.Application"; break;
                default: return false;
            }
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId))
            {
                return key != null;
            }
        }
    }
}
