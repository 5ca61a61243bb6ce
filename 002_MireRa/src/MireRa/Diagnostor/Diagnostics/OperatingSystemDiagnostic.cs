/*
 * Reads the Windows caption, version and service pack through a WMI query, and passes anything at
 * Windows 7 SP1 or later.
 */
using System;
using System.Management;
using MireRa.Diagnostor.Models;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// Microsoft Windows diagnostic.
    /// </summary>
    internal sealed class OperatingSystemDiagnostic : DiagnosticBase
    {
        public OperatingSystemDiagnostic() : base("操作系统", 0, Category.基础环境与组件, Product.所有)
        {
            Required = "Windows 7 SP 1";
        }

        public override void DetectionAsync()
        {
            // Each returned object overwrites Currently and Status, so when there are several
            // results the last one decides.
            var searcher = new ManagementObjectSearcher("SELECT Caption, Version, ServicePackMajorVersion FROM Win32_OperatingSystem");
            foreach (var managementObject in searcher.Get())
            {
                var properties = managementObject.Properties;
                var version = new Version(properties.GetValue<String>("Version"));
                var spv = properties.GetValue<UInt16>("ServicePackMajorVersion");
                // Strips "Microsoft " from the caption and appends " Service Pack n" only when n
                // is above zero. Otherwise a trailing space remains.
                Currently = properties.GetValue<String>("Caption").Replace("Microsoft ", null) + " " + (spv > 0 ? "Service Pack " + spv : null);
                // Example: 6.1.7601 with SP 1 passes, and 6.1.7600 with SP 0 fails. Version 6.2,
                // or any major above 6, passes whatever the service pack.
                if (version.Major > 6 || version.Major == 6 && (version.Minor > 1 || spv >= 1))
                {
                    Status = Status.检测通过;
                    Warning = null;
                }
                else
                {
                    Status = Status.解决办法;
                    Warning = "无法使用或功能受限。";
                }
            }
        }

        protected override void OnCommand()
        {
            // Detection runs first, so the row reflects the current system when the dialog opens.
            DetectionAsync();
            MessageDialog.Show(
                "请安装 Windows 7 Service Pack 1 或以上操作系统。",
                MessageDialog.CreateSecondary("或从"),
                MessageDialog.CreateSecondary("http://support.example", Fixit.StartAsync, "http://support.example"),
                MessageDialog.CreateSecondary("下载 Windows XP 版本。"));
        }
    }
}
