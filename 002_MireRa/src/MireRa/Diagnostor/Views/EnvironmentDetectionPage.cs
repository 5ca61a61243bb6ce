/*
 * Runs the selected diagnostics and exports a report of the results. Detection starts when the
 * page is built and again on the Redetection command. Each diagnostic runs on its own thread, and
 * when all threads finish, command availability is re-queried on the UI thread. Both commands stay
 * disabled until every system-information entry has loaded and every diagnostic has finished. The
 * report is a zip file holding the log files found under the program directory and a JSON file of
 * the system information and the detection results grouped by category.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MireRa.Diagnostor.ComponentModel;
using MireRa.Diagnostor.Diagnostics;
using MireRa.Diagnostor.Models;
using Ionic.Zip;
using log4net.Appender;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;

namespace MireRa.Diagnostor.Views
{
    /// <summary>
    /// 环境检测页
    /// </summary>
    internal sealed partial class EnvironmentDetectionPage : PageBase
    {
        /// <summary>
        /// 显示诊断信息
        /// </summary>
        public ICollectionView Diagnostics => CollectionViewSource.GetDefaultView(App.SelectedDiagnostics).ResetGroupDescriptions(new DiagnosticGroupDescription());

        /// <summary>
        /// 重新检测命令
        /// </summary>
        public ICommand Redetection => new DelegateCommand(this.OnDetection, this.CanExecute);

        /// <summary>
        /// 导出报告命令
        /// </summary>
        public ICommand Report => new DelegateCommand(this.OnReport, this.CanExecute);

        /// <summary>
        /// 环境检测页
        /// </summary>
        public EnvironmentDetectionPage() : base(2, "环境检测")
        {
            // The visual tree must exist before bindings can use the DataContext assigned below.
            this.InitializeComponent();

            // Detection runs on a background task, so the constructor does not wait for it to
            // finish.
            this.OnDetection();

            this.DataContext = this;
        }

        /// <summary>
        /// 执行环境检测
        /// </summary>
        private void OnDetection()
        {
            Task.Factory.StartNew(this.Detection);
        }

        /// <summary>
        /// 导出环境检测报告
        /// </summary>
        private async void OnReport()
        {
            // The suggested file name embeds the current local time in yyyy-MM-dd.HHmmss form,
            // which gives each export a distinct default name.
            SaveFileDialog saveFileDialog = new SaveFileDialog() { DefaultExt = "zip", ValidateNames = true, Filter = "压缩(zipped)文件夹|*.zip", FileName = $"Report.{DateTime.Now:yyyy-MM-dd.HHmmss}.zip" };

            // 显示保存文件对话框
            if (saveFileDialog.ShowDialog(App.Current.MainWindow) == true)
            {
                // Export runs on a thread-pool task with the chosen path as its state. The await
                // resumes on the UI thread, so the error dialog is shown from there.
                if (await Task.Factory.StartNew(state => this.Export((string)state), saveFileDialog.FileName) == false)
                {
                    MessageDialog.Show("导出报告时发生错误，请稍后重试...");
                }
            }
        }

        /// <summary>
        /// 判断指定的命令是否可以执行
        /// </summary>
        /// <returns>如果可以执行此命令，则为 true；否则为 false</returns>
        private bool CanExecute() => SystemInformationPage.Informations.All(lazy => lazy.Value != null) && App.SelectedDiagnostics.All(diagnostic => diagnostic.Status >= Status.检测通过);

        /// <summary>
        /// 执行环境检测
        /// </summary>
        private void Detection()
        {
            // 获取目标数组
            ReadOnlyCollection<IDiagnostic> targets = App.SelectedDiagnostics;

            // 循环次数
            int count = targets.Count;

            // 线程数组
            Thread[] threads = new Thread[count];

            // 创建线程入口点
            ParameterizedThreadStart threadStart = new ParameterizedThreadStart(this.DetectionCore);

            // 指定线程
            for (int i = 0; i < count; i++)
            {
                (threads[i] = new Thread(threadStart)).Start(targets[i]);
            }

            // 等待线程
            for (int i = 0; i < count; i++)
            {
                // Joining every thread makes the re-query below happen only after all
                // DetectionCore calls have returned.
                threads[i].Join();
            }

            // 强制重新查询命令状态（CommandManager 按线程分开，须在界面线程上重新查询）
            this.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }

        /// <summary>
        /// 导出环境检测报告
        /// </summary>
        /// <param name="fileName">导出文件名</param>
        /// <returns>如果导出成功，则为 true；否则为 false</returns>
        private bool Export(string fileName)
        {
            // Any exception from collecting logs, building the JSON, saving the zip or starting
            // Explorer is logged, and the method returns false.
            try
            {
                // 获取程序运行路径
                string path = AppDomain.CurrentDomain.BaseDirectory;

                // UTF-8 entry encoding keeps non-ASCII file names, such as Chinese log names,
                // readable inside the archive.
                using (ZipFile zipFile = new ZipFile(Encoding.UTF8))
                {
                    // Starting at the program directory makes AddLogs walk the whole directory
                    // tree below it.
                    this.AddLogs(zipFile, path);

                    // 导出 JSON 文件
                    zipFile.AddEntry("Report.json", this.GetJSON());

                    // 保存压缩文件
                    zipFile.Save(fileName);
                }

                // Explorer's /select switch opens the containing folder with the saved zip
                // highlighted.
                Fixit.StartAsync(("explorer", $"/select,\"{fileName}\""));

                return true;
            }
            catch (Exception exception)
            {
                Logger.Log<Logger.Default>.Error("导出报告时产生异常：", exception);
                return false;
            }
        }

        /// <summary>
        /// 添加日志文件
        /// </summary>
        /// <param name="zipFile">压缩文件</param>
        /// <param name="dir">要查找日志文件的目录</param>
        private void AddLogs(ZipFile zipFile, string dir)
        {
            // 获取程序运行路径
            string path = AppDomain.CurrentDomain.BaseDirectory;

            // Files from the program directory itself go into the "Logs" folder of the archive.
            // Files in subdirectories get a nested folder path built below.
            string logPath = "Logs";

            // 创建 Logs 文件夹
            if (path == dir)
            {
                // Only the top-level call creates the root folder. The recursive calls extend the
                // path instead.
                zipFile.AddDirectoryByName(logPath);
            }

            // Tracks whether this directory's archive folder has been created, so it is created at
            // most once, and only if some log file is found.
            bool result = false;

            // 查找日志文件
            foreach (var extension in App.LogExtension)
            {
                // The extensions come from App.LogExtension and are lower-cased to build a pattern
                // such as "*.log".
                string[] files = Directory.GetFiles(dir, $"*.{extension.ToLowerInvariant()}");

                if (files?.Count() > 0)
                {
                    // For a subdirectory, the archive folder is created when the first matching
                    // file is found. A subdirectory with no logs adds no folder.
                    if (path != dir && result == false)
                    {
                        // Removing the base path leaves the relative path. For example, a
                        // subdirectory "<base>sub\inner" gives the archive folder
                        // "Logs\sub\inner".
                        logPath += "\\" + dir.Replace(path, null);
                        zipFile.AddDirectoryByName(logPath);
                        result = true;
                    }

                    // 添加文件到 Logs 文件夹
                    zipFile.AddFiles(files, logPath);
                }
            }

            // 枚举子目录
            foreach (var subDir in Directory.GetDirectories(dir))
            {
                // Recursion visits every subdirectory, depth first, with each call tracking its
                // own folder state.
                this.AddLogs(zipFile, subDir);
            }
        }

        /// <summary>
        /// 执行环境检测
        /// </summary>
        /// <param name="obj">检测对象</param>
        private void DetectionCore(object obj)
        {
            if (obj is IDiagnostic diagnostic)
            {
                try
                {
                    // Marking the status first shows progress before the diagnostic's own work
                    // begins.
                    diagnostic.Status = Status.正在检测;
                    diagnostic.DetectionAsync();
                }
                catch (Exception exception)
                {
                    // An exception thrown synchronously marks the diagnostic as failed and is
                    // logged as a warning, so the other threads and the Join loop carry on.
                    diagnostic.Status = Status.检测失败;
                    Logger.Log<Logger.Default>.Warn($"执行“{diagnostic.Name}”检测时产生异常：", exception);
                }
            }
        }

        /// <summary>
        /// 获取 JSON 文件内容
        /// </summary>
        /// <returns>JSON 文件内容</returns>
        private string GetJSON()
        {
            JObject information = new JObject();
            JObject detections = new JObject();

            // 系统信息
            foreach (var lazy in SystemInformationPage.Informations)
            {
                // The null-conditional check below lets a null value fall through to the else
                // branch and be stored as a string value, without throwing.
                string value = lazy.Value.Value;
                if (value?.Contains(Environment.NewLine) == true)
                {
                    // Splitting on the separate '\r' and '\n' characters with RemoveEmptyEntries
                    // turns "a\r\nb" into ["a", "b"] and drops blank lines.
                    information.Add(lazy.Key, JArray.FromObject(value.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries)));
                }
                else
                {
                    // Keys must be distinct, because JObject.Add throws on a duplicate, and Export
                    // then reports a failure.
                    information.Add(lazy.Key, JValue.CreateString(value));
                }
            }

            // 环境检测
            foreach (var group in App.SelectedDiagnostics.GroupBy(diagnostic => diagnostic.Category).OrderBy(diagnostics => diagnostics.Key))
            {
                // Groups are ordered by category, each keyed by the category's ToString value and
                // holding its diagnostics serialised by Json.NET.
                detections.Add(group.Key.ToString(), JArray.FromObject(group));
            }

            // The two sections appear in the report in this order: system information, then
            // detection results.
            JObject result = new JObject()
            {
                { "系统信息" , information },
                { "环境检测", detections },
            };

            // Indented output keeps the report readable when opened straight from the zip.
            return result.ToString(Newtonsoft.Json.Formatting.Indented);
        }
    }
}
