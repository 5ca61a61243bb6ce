/*
 * Compares the detected version of VCRuntime140.dll with 14.0.24123.0. On request it downloads and
 * runs the x64 or x86 redistributable that matches the product's bitness, then detects again.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Win32;
using MireRa.Diagnostor.Models;
using MireRa.Diagnostics;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// Visual C++ Runtime diagnostic.
    /// </summary>
    internal sealed class VCRuntimeDiagnostic : DiagnosticBase
    {
        /// <summary>
        /// Captured once at construction. Both the installer choice and the error log use it.
        /// </summary>
        private readonly bool is64BitProduct = App.Is64BitProduct();

        public VCRuntimeDiagnostic() : base("Visual C++ Runtime", 4, Category.基础环境与组件, Product.互动课堂 | Product.教学助手)
        {
            Required = "14.0.24123.0";
        }

        public override void DetectionAsync()
        {
            var version = GetVersion();
            // A null version is treated the same as an outdated one, and both lead to 点击修复.
            if (version == null)
            {
                Currently = null;
                Status = Status.点击修复;
                Warning = $"无法使用{App.Product}。";
            }
            else
            {
                Currently = version.ToString();
                // Example: 14.0.23026.0 is below 14.0.24123.0 and gives 点击修复, while 14.16.27012.0
                // passes because its minor part is higher.
                if (version >= new Version(Required))
                {
                    Status = Status.检测通过;
                    Warning = null;
                }
                else
                {
                    Status = Status.点击修复;
                    Warning = $"无法使用{App.Product}。";
                }
            }
        }

        private Version GetVersion()
        {
            return VersionDetector.Detect("VCRuntime140.dll", false);
        }

        protected override void OnCommand()
        {
            Task.Factory.StartNew(FixitAsync);
        }

        /// <summary>
        /// Performs the fixit async.
        /// </summary>
        private async void FixitAsync()
        {
            try
            {
                Status = Status.正在修复;

                // The local file name carries the version, but the downloaded file name does not.
                // On success, DetectionAsync reads the DLL version again instead of assuming the
                // install worked.
                if (await (is64BitProduct ?
                    Fixit.StartAsync("VC_Redist.x64 - v14.0.24123.exe", url: Properties.Settings.Default.DownloadAddress + "VC_Redist.x64.exe") :
                    Fixit.StartAsync("VC_Redist.x86 - v14.0.24123.exe", url: Properties.Settings.Default.DownloadAddress + "VC_Redist.x86.exe")))
                {
                    // 成功
                    DetectionAsync();
                }
                else
                {
                    // 失败
                    Status = Status.修复失败;
                }
            }
            catch (Exception e)
            {
                Status = Status.修复失败;
                Logger.Log<Logger.Default>.Error($"【环境检测】修复“{Name}”（{(is64BitProduct ? "x64" : "x86")}）时发生错误：", e);
            }
        }
    }
}
