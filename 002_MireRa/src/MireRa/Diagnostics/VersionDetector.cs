/*
 * Reads version information of a library by loading it into the current process and finding the
 * matching entry among the process's modules. The first Detect returns null when no module
 * matches, and the second parses FileVersion or ProductVersion into a Version.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace MireRa.Diagnostics {
    public static class VersionDetector {
        public static FileVersionInfo Detect(string fileName) {
            IntPtr hModule = SafeNativeMethods.LoadLibrary(fileName);
            using (Process currentProcess = Process.GetCurrentProcess()) {
                foreach (ProcessModule module in currentProcess.Modules.OfType<ProcessModule>()) {
                    // ModuleName holds only the file name, so a fileName that includes a directory
                    // never matches and the result is null.
                    if (string.Equals(module.ModuleName, fileName, StringComparison.OrdinalIgnoreCase)) {
                        return module.FileVersionInfo;
                    }
                }
            }
            SafeNativeMethods.FreeLibrary(hModule);
            return default;
        }

        public static Version Detect(string fileName, bool isFileVersion) {
            FileVersionInfo fvi = Detect(fileName);
            if (fvi == null) {
                return null;
            }
            // Version.TryParse accepts two to four numeric parts, so a version string with other
            // text yields null.
            return Version.TryParse(isFileVersion ? fvi.FileVersion : fvi.ProductVersion, out Version version) ? version : null;
        }
    }
}
