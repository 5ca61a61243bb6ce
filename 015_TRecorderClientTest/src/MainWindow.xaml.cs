/*
 * Launches an external recorder program from a button and shows the messages it reports through a
 * result pipe. A second button closes that pipe. Both handlers are wired when the window loads and
 * share one pipe variable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.IO.Pipes;

namespace TRecorderClientTest
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Waits for the process to exit, and standard output and error lines both go to the same
        /// handler.
        /// </summary>
        public void ExcuteProcess(String exe, String arg, DataReceivedEventHandler output)
        {
            using (Process exep = new Process())
            {
                exep.StartInfo.FileName = exe;
                exep.StartInfo.Arguments = arg;
                exep.StartInfo.UseShellExecute = false;
                exep.StartInfo.CreateNoWindow = true;
                exep.StartInfo.RedirectStandardError = true;
                exep.StartInfo.RedirectStandardOutput = true;
                if (output != null)
                {
                    exep.OutputDataReceived += output;
                    exep.ErrorDataReceived += output;
                }
                exep.Start();
                exep.BeginOutputReadLine();
                exep.BeginErrorReadLine();
                exep.WaitForExit();
            }
        }

        /// <summary>
        /// True when at least one process has this name, given without the .exe extension.
        /// </summary>
        public Boolean IsRunning(String processName)
        {
            int processCount = Process.GetProcessesByName(processName).Count();
            if (processCount == 0)
                return false;
            else
                return true;
        }


        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Shared by both click handlers. It stays null until Start is first clicked.
            ResultPipe resultPipe = null;

            this.btnStart.Click += (o, ev) =>
            {
                // Does nothing if a recorder is already running, so no second instance or pipe is
                // created.
                if (IsRunning("TRecorder")) return;

                // Runs on its own thread because ExcuteProcess blocks until the recorder exits,
                // which would freeze the window.
                new Thread(() =>
                {
                    var tRecorder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins\\WeCourse\\TRecorder.exe");
                    ExcuteProcess(tRecorder, "", null);
                }).Start();

                resultPipe = new ResultPipe();
                resultPipe.Listen((data) =>
                {
                    // Ignores empty messages and the literal "None".
                    if (!"None".Equals(data) && !string.IsNullOrEmpty(data))
                        MessageBox.Show("获取信息：" + data);
                });
            };

            this.btnClose.Click += (o, ev) =>
            {
                // Closes the pipe only while the recorder, or its vshost debug host, is running.
                if (!IsRunning("TRecorder") && !IsRunning("TRecorder.vshost")) return;

                if (resultPipe != null) resultPipe.Close();
            };
        }
    }
}
