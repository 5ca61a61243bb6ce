/*
 * Treats Adobe Reader or Acrobat as present when the registry lists an install path for it.
 * _GetAdobeReaderPath searches the 32-bit HKLM view first and falls back to the 64-bit view once.
 * DetectionAsync only checks whether the returned path is empty. OnCommand shows a download link.
 */
using System;
using System.IO;
using Microsoft.Win32;
using MireRa.Diagnostor.Models;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// Adobe PDF Reader diagnostic.
    /// </summary>
    internal sealed class PDFReaderDiagnostic : DiagnosticBase
    {
        public PDFReaderDiagnostic() : base("PDF 阅读器", 7, Category.基础环境与组件, Product.微课通)
        {
            Required = "Adobe Reader";
        }

        /// <summary>
        /// Returns the first InstallPath found, joined with AcroRd32.exe for Reader or Acrobat.exe
        /// for Acrobat, or an empty string if none is found.
        /// </summary>
        private static String _GetAdobeReaderPath(bool is64 = false)
        {
            var path = String.Empty;
            var localMachineX64View = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, is64 ? RegistryView.Registry64 : RegistryView.Registry32);
            using (var advancedInstallerKey = localMachineX64View.OpenSubKey(@"Software\Adobe\Acrobat Reader", false))
            {
                if (advancedInstallerKey != null)
                {
                    foreach (var keyName in advancedInstallerKey.GetSubKeyNames())
                    {
                        // Subkeys are tried in the order GetSubKeyNames returns them, and the
                        // first one with an InstallPath wins. Its default value is taken as the
                        // folder.
                        using (var adobeInstallerKey = advancedInstallerKey.OpenSubKey(keyName + @"\InstallPath", false))
                        {
                            if (adobeInstallerKey != null)
                            {
                                path = Path.Combine(adobeInstallerKey.GetValue("").ToString(), "AcroRd32.exe");
                                break;
                            }
                        }
                    }
                }
            }
            // Acrobat is consulted only when no Reader path was found in this view.
            if (String.IsNullOrEmpty(path))
            {
                using (var adobeInstallerKey = localMachineX64View.OpenSubKey(@"Software\Adobe\Adobe Acrobat", false))
                {
                    if (adobeInstallerKey != null)
                    {
                        foreach (var keyName in adobeInstallerKey.GetSubKeyNames())
                        {
                            using (var installPathKey = adobeInstallerKey.OpenSubKey(keyName + @"\InstallPath", false))
                            {
                                if (installPathKey != null)
                                {
                                    path = Path.Combine(installPathKey.GetValue("").ToString(), "Acrobat.exe");
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // A non-empty path is returned as it is. When nothing is found in the 32-bit view, the
            // method recurses once with is64 true. That call returns its path even when it is
            // empty, which ends the recursion.
            return !String.IsNullOrEmpty(path) || is64 ? Path.Combine(path) : _GetAdobeReaderPath(true);
        }

        public override void DetectionAsync()
        {
            // Passing needs only a registry InstallPath; the executable itself is not looked for
            // on disk.
            Status = String.IsNullOrEmpty(_GetAdobeReaderPath()) ? Status.检测失败 : Status.检测通过;
            // Each case writes only one of Currently or Warning, and the other keeps its earlier
            // value.
            switch (Status)
            {
                case Status.检测通过:
                    Currently = "已安装";
                    break;
                default:
                    Warning = "无法打印试卷和进行试卷录制。";
                    break;
            }
        }

        protected override void OnCommand()
        {
            MessageDialog.Show(
                "请安装 Adobe Reader 6.0 或以上版本。",
                MessageDialog.CreateSecondary("或从 "),
                MessageDialog.CreateSecondary("https://get.adobe.com/cn/reader", Fixit.StartAsync, "https://get.adobe.com/cn/reader"),
                MessageDialog.CreateSecondary(" 下载 Adobe Reader 的最新版本。"));
        }
    }
}
