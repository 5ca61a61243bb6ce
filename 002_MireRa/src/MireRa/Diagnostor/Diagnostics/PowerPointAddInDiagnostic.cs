/*
 * Checks that the PowerPoint add-in manifest ships with the product and that the add-in is
 * connected in PowerPoint, and can register it when it is not. DetectionAsync sets one of three
 * states. OnCommand acts on the current Status: 点击修复 registers the manifest on a background task,
 * and 解决办法 shows an upgrade dialog.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MireRa.Diagnostor.Models;
using MireRa.Office.Applications;
using MireRa.Office.Runtime;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// Microsoft PowerPoint AddIn diagnostic.
    /// </summary>
    internal sealed class PowerPointAddInDiagnostic : DiagnosticBase
    {
        private const String VSTO = "MireRa.Office.PowerPoint.vsto";
        private const String AddInName = "MireRa.Office.PowerPoint";

        public PowerPointAddInDiagnostic() : base("PowerPoint AddIn", 8, Category.基础环境与组件, Product.互动课堂)
        {
            Required = "安装并激活";
        }

        public override void DetectionAsync()
        {
            // A missing .vsto file in the product location leaves nothing to register, so this
            // case offers only manual guidance.
            if (File.Exists(Path.Combine(App.GetProductLocation(out var _), VSTO)))
            {
                if (AddInManager.IsConnected(OfficeApplication.PowerPoint, AddInName))
                {
                    Currently = "已激活";
                    Status = Status.检测通过;
                    Warning = null;
                }
                else
                {
                    Currently = "未激活";
                    Status = Status.点击修复;
                    Warning = "无法使用 PPT 的互动授课功能。";
                }
            }
            else
            {
                Currently = "版本太低或安装损坏";
                Status = Status.解决办法;
                Warning = "无法使用 PPT 的互动授课功能。";
            }
        }

        protected override void OnCommand()
        {
            // For any status other than these two, the command does nothing.
            switch (Status)
            {
                case Status.点击修复:
                    Task.Factory.StartNew(FixitAsync);
                    break;
                case Status.解决办法:
                    MessageDialog.Show(
                        "请安装《互动课堂》v2.7.0 或以上版本。",
                        MessageDialog.CreateSecondary("或自行从 "),
                        MessageDialog.CreateSecondary("http://support.example", Fixit.StartAsync, "http://support.example"),
                        MessageDialog.CreateSecondary(" 下载最新版本。"));
                    break;
            }
        }

        /// <summary>
        /// Performs the fixit async.
        /// </summary>
        private void FixitAsync()
        {
            try
            {
                Status = Status.正在修复;
                // Registers the manifest by its file Uri. Success is assumed when no exception
                // occurs, and detection is not run again, so the warning asks for a PowerPoint
                // restart.
                AddInManager.RegisterAddIn(new Uri(Path.Combine(App.GetProductLocation(out var _), VSTO), UriKind.RelativeOrAbsolute));
                Currently = "已激活";
                Status = Status.检测通过;
                Warning = "重启 Microsoft PowerPoint 后生效！";
            }
            catch (Exception e)
            {
                Status = Status.修复失败;
                Logger.Log<Logger.Default>.Error($"【环境检测】修复“{Name}”时发生错误：", e);
            }
        }
    }
}
