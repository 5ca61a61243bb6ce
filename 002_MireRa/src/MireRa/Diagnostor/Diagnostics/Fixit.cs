using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using MireRa.Diagnostics;
using MireRa.Logger;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// 修复：打开网址/文件，或下载并运行安装程序
    /// </summary>
    internal static class Fixit
    {
        /// <summary>
        /// 安装程序要求重启，安装已成功
        /// </summary>
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

        /// <summary>
        /// 打开网址或文件
        /// </summary>
        internal static void StartAsync(string fileName) => StartAsync((fileName, null));

        /// <summary>
        /// 以参数打开文件（不等待其退出）
        /// </summary>
        /// <returns>如果已打开，则为 true；否则为 false</returns>
        internal static Task<bool> StartAsync((string FileName, string Arguments) startInfo) => Task.Run(() =>
        {
            try
            {
                Shell.Execute(startInfo.FileName, startInfo.Arguments);
                return true;
            }
            catch (Exception ex)
            {
                Log<Default>.Warn($"打开“{startInfo.FileName}”时产生异常：", ex);
                return false;
            }
        });

        /// <summary>
        /// 下载（指定 url 时）并运行安装程序，等待其退出
        /// </summary>
        /// <param name="fileName">安装程序文件名（保存在临时目录）</param>
        /// <param name="arguments">安装参数</param>
        /// <param name="url">下载地址</param>
        /// <returns>如果安装成功，则为 true；否则为 false</returns>
        internal static async Task<bool> StartAsync(string fileName, string arguments = null, string url = null)
        {
            var path = Path.Combine(Path.GetTempPath(), fileName);
            if (url != null)
            {
                using (var response = await App.HttpClientWithDownload.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    using (var file = File.Create(path))
                        await response.Content.CopyToAsync(file);
                }
            }
            using (var process = Process.Start(new ProcessStartInfo(path, arguments ?? string.Empty) { UseShellExecute = true }))
            {
                await Task.Run(() => process.WaitForExit());
                Log<Default>.Info($"“{fileName}”退出，代码 {process.ExitCode}。");
                return process.ExitCode == 0 || process.ExitCode == ERROR_SUCCESS_REBOOT_REQUIRED;
            }
        }
    }
}
