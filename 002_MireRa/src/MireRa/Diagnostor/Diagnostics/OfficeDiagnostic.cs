/*
 * Decides whether a program able to show presentations is present. It first starts PowerPoint
 * through COM to read its version. Only if that check does not pass does it look for WPS in the
 * registry, and the WPS result then replaces the Office one. OnCommand only shows guidance with a
 * help link.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using MireRa.Diagnostor.Models;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// Microsoft Office diagnostic.
    /// </summary>
    internal sealed class OfficeDiagnostic : DiagnosticBase
    {
        public OfficeDiagnostic() : base("Microsoft Office", 5, Category.基础环境与组件, Product.微课通 | Product.互动课堂)
        {
            Required = "Office 2007 或以上";
        }

        public override void DetectionAsync()
        {
            var Ver = GetVersion(out string version);
            if (Ver != null)
            {
                Currently = "Office " + Ver;
                // Raw "12.0" is Office 2007, the minimum. For example, "16.0" gives "Office 2016"
                // and passes, while "11.0" gives "Office 2003" and falls to 解决办法.
                if (new Version(version).Major >= 12)
                {
                    Status = Status.检测通过;
                    Warning = null;
                }
                else
                {
                    Status = Status.解决办法;
                    Warning = "未安装或已损坏均将导致无法使用 PPT 授课和移动讲台的 PPT 相关功能。";
                }
            }
            else
            {
                Currently = null;
                Status = Status.解决办法;
                Warning = "未安装或已损坏均将导致无法使用 PPT 授课和移动讲台的 PPT 相关功能。";
            }
            // Any Office result that does not pass, including no PowerPoint at all, gets a second
            // chance through WPS, which may overwrite Currently, Status and Warning.
            if (Status != Status.检测通过)
            {
                DetectionWPS();
            }
        }

        private String GetVersion(out String version)
        {
            // With throwOnError false, an unregistered ProgID gives null instead of an exception,
            // so a missing PowerPoint makes this method return null. CreateInstance launches an
            // automation instance, and the IApplication cast reads Version through IDispatch.
            var type = Type.GetTypeFromProgID("PowerPoint.Application", false);
            if (type != null &&
                Activator.CreateInstance(type) is IApplication instance)
            {
                // Maps the raw version to a release name. An unlisted version string is returned
                // unchanged, and on this path the raw text also comes back through the out
                // parameter for the numeric check.
                switch (version = instance.Version)
                {
                    case "7.0":return "95";
                    case "8.0":return "97";
                    case "9.0":return "2000";
                    case "10.0":return "2002";
                    case "11.0":return "2003";
                    case "12.0":return "2007";
                    case "14.0":return "2010";
                    case "15.0":return "2013";
                    case "16.0":return "2016";
                    default:return version;
                }
            }
            version = null;
            return null;
        }

        private void DetectionWPS()
        {
            using (var currentUserX32View = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            using (var commonKey = currentUserX32View.OpenSubKey(@"Software\Kingsoft\Office\6.0\Common"))
            {
                var version = commonKey?.GetValue<String>("Version", null);
                if (version != null)
                {
                    // A Version in the WPS registry key with no registered KWPP.Application ProgID
                    // is reported as a damaged install.
                    if (Type.GetTypeFromProgID("KWPP.Application") == null)
                    {
                        Currently = "WPS 已损坏";
                        Status = Status.解决办法;
                        Warning = "未安装或已损坏均将导致无法使用 PPT 授课和移动讲台的 PPT 相关功能。";
                    }
                    else
                    {
                        Currently = "WPS v" + version;
                        Status = Status.检测通过;
                        Warning = null;
                    }
                }
                else
                {
                    // Without a WPS version, Currently keeps whatever the Office check wrote.
                    Status = Status.解决办法;
                    Warning = "未安装或已损坏均将导致无法使用 PPT 授课和移动讲台的 PPT 相关功能。";
                }
            }
        }

        protected override void OnCommand()
        {
            MessageDialog.Show(
                "请下载安装 Office 2007 或以上完整、激活版本。",
                MessageDialog.CreateSecondary("或下载安装 WPS 2016 个人版、专业版或以上版本，安装问题参考："),
                MessageDialog.CreateSecondary("http://support.example/help.html", Fixit.StartAsync, "http://support.example/help.html"));
        }

        /// <summary>
        /// A minimal IDispatch view of the PowerPoint application object. Only the Version property
        /// is declared, and it is called by its dispatch id.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        [Guid("91493442-5A91-11CF-8700-00AA0060263B")]
        private interface IApplication
        {
            // Summary:
            //     Gets the version number of the application.
            [DispId(2014)]
            string Version { get; }
        }
    }
}
