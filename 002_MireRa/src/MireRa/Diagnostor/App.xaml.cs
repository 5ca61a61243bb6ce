/*
 * Holds application-wide state and startup logic for the diagnostic tool. The static constructor
 * sets the working directory, resolves Product from the first command-line argument or the saved
 * setting, creates two HttpClients and uses MEF to discover IDiagnostic and IModule exports,
 * choosing the selected diagnostics from the saved setting. The instance constructor sends three
 * kinds of unhandled exceptions to the log, and OnStartup reads the log extension option. The
 * selected diagnostics are stored in the .config file as Base64 of UTF-8 JSON passed through
 * XOR(0), and GetSelectedDiagnostics and SaveSelectedDiagnostics must keep to that same format.
 */
namespace MireRa.Diagnostor
{
    using MireRa.Diagnostics;
    using MireRa.Diagnostor.Models;
    using MireRa.Diagnostor.Properties;
    using MireRa.Logger;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using CommandLine;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Net.Http;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml;
    using MireRa.CommonUtils.Authorization;

    using System.IO;

    partial class App { 
        public static Models.Product Product { get; }

        public static HttpClient HttpClientWithAPI { get; }



        public static HttpClient HttpClientWithDownload { get; }

        public static ReadOnlyCollection<IModule> Modules { get; private set; }

        public static ReadOnlyCollection<IDiagnostic> Diagnostics { get; private set; }

        public static ReadOnlyCollection<IDiagnostic> SelectedDiagnostics { get; private set; }

        public static string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// For an entry assembly at "App.exe" this gives "App.exe.config", the file that
        /// SaveSelectedDiagnostics edits directly.
        /// </summary>
        public static string Configuration => $"{Assembly.GetEntryAssembly().Location}.config";

        public static string[] LogExtension { get; private set; }





        static App() {
            Log<Default>.Info("******************************** 程序启动 ********************************");
            Environment.CurrentDirectory = BaseDirectory;
            Product = GetProduct();
            // API calls time out after 32768 ms, about 32.8 seconds.
            HttpClientWithAPI = new HttpClient() {
                Timeout = TimeSpan.FromMilliseconds(32768)
            };
            // A timeout of -1 ms means downloads never time out.
            HttpClientWithDownload = new HttpClient() { 
                Timeout = TimeSpan.FromMilliseconds(-1)
            };
            // This must run after Product is set, because the default selection in
            // GetExportedValues compares each diagnostic against App.Product.
            GetExportedValues();
        }

        internal App() {
            this.InitializeComponent();
            // These handlers only log, and the dispatcher handler also marks the exception as
            // handled so the UI keeps running.
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += this.TaskScheduler_UnobservedTaskException;
            Application.Current.DispatcherUnhandledException += this.Current_DispatcherUnhandledException;
        }

        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            _SetLogExtensions();
        }

        /// <summary>
        /// 设置日志文件扩展名
        /// </summary>
        private void _SetLogExtensions() {
            // The array includes the program path as its first element, the same array GetProduct
            // reads its argument from.
            var result = Parser.Default.ParseArguments<CommandOptions>(Environment.GetCommandLineArgs());
            result.WithNotParsed(o => { LogExtension = new[] { "log" }; });
            result.WithParsed(o => {
                if (string.IsNullOrEmpty(o.LogExtension)) {
                  LogExtension = new[] { "log" };
                } else {
                  // "log,txt" becomes { "log", "txt" }; parts are not trimmed, so "log, txt" gives
                  // " txt".
                  LogExtension = o.LogExtension.Split(',');
                }
            });
        }

        /// <summary>
        /// Calls are removed in builds without DEBUG; it prints every WMI object of the class with
        /// the requested properties, or all of them when none are given.
        /// </summary>
        [Conditional("DEBUG")]
        private void GetDeviceInfo(string @class, params string[] properties) {
            var sb = new StringBuilder();
            if (properties?.Length > 0) {
                foreach (var name in properties) {
                    if (string.IsNullOrWhiteSpace(name)) {
                        continue;
                    }
                    sb.AppendFormat("{0}, ", name.Trim());
                }
                // Drops the trailing ", ", so "Name", " ", "Size" becomes "SELECT Name, Size FROM
                // ...".
                sb.Remove(sb.Length - 2, 2);
            } else {
            sb.Append("*");
            }
            var searcher = new ManagementObjectSearcher($"SELECT {sb} FROM {@class}");
            Console.WriteLine($"**************** {@class} ****************");
            foreach (var management in searcher.Get()) {
                foreach (var propertyData in ((ManagementObject)management).Properties) {
                    Console.WriteLine(new { propertyData.Name, propertyData.Value });
                }
                Console.WriteLine(string.Empty.PadRight(128, '-'));
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            if (e.IsTerminating) {
                Log<Default>.Fatal(e.ExceptionObject);
            } else {
                Log<Default>.Error(e.ExceptionObject);
            }
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
            // Marking the exception observed stops the runtime from escalating it after it has
            // been logged.
            e.SetObserved();
            Log<Default>.Error(e.Exception);
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            e.Handled = true;
            Log<Default>.Error(e.Exception);
        }

        /// <summary>
        /// 获取要检测的项
        /// </summary>
        internal static ReadOnlyCollection<string> GetSelectedDiagnostics() {
            try {
                var diagnostics = Settings.Default.Diagnostics;
                if (!string.IsNullOrWhiteSpace(diagnostics)) {
                    // Decodes in the reverse order of SaveSelectedDiagnostics: Base64, then
                    // XOR(0), then UTF-8 JSON, giving the full type names of the chosen
                    // diagnostics.
                    return JsonConvert.DeserializeObject<ReadOnlyCollection<string>>(Encoding.UTF8.GetString(Convert.FromBase64String(diagnostics).XOR(0)));
                }
            } catch (Exception ex) {
                Log<Default>.Error("获取要检测的项时产生异常：", ex);
                // Any decoding failure clears the saved selection and returns null, so
                // GetExportedValues falls back to selecting by product.
                SaveSelectedDiagnostics(Product, null);
            }
            return null;
        }

        #region 保存配置

        /// <summary>
        /// 保存要检测的项
        /// </summary>
        internal static void SaveSelectedDiagnostics(Models.Product product, IEnumerable<string> diagnostics) {
            var config = new XmlDocument();
            config.Load(Configuration);
            var settings = new Dictionary<string, string>() { 
                {
                    nameof(Settings.Product),
                    ((int)product).ToString()
                },
                {
                    nameof(Settings.Diagnostics),
                    diagnostics is null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diagnostics)).XOR(0))
                }
            };
            foreach (var item in settings) {
                // Each setting node must already be in the file, because SelectSingleNode returns
                // null for a missing node and setting InnerText on it throws.
                config.SelectSingleNode($"/configuration/applicationSettings/{typeof(Settings).FullName}/setting[@name=\"{item.Key}\"]/value").InnerText = item.Value;
            }
            config.Save(Configuration);
        }
        #endregion

        /// <summary>
        /// unit scales the input first, so a value in KB is passed with unit 1024; for example 1536
        /// with unit 1 is not below 1024 but is below 1024², giving 1.5 and "1.50 KB".
        /// </summary>
        internal static string NumberToSizeString(object value, double sizeUnit = 1024, uint unit = 1) {
            try {
                double number = Convert.ToDouble(value) * unit;
                if (double.IsNaN(number)) {
                    return "-";
                }
                if (number < sizeUnit) {
                    return number.ToString("0.00 B");
                }
                if (number < sizeUnit * sizeUnit) {
                    return (number / sizeUnit).ToString("0.00 KB");
                }
                if (number < sizeUnit * sizeUnit * sizeUnit) {
                    return (number / (sizeUnit * sizeUnit)).ToString("0.00 MB");
                }
                if (number < sizeUnit * sizeUnit * sizeUnit * sizeUnit) {
                    return (number / (sizeUnit * sizeUnit * sizeUnit)).ToString("0.00 GB");
                }
                return (number / (sizeUnit * sizeUnit * sizeUnit * sizeUnit)).ToString("0.00 TB");
            }
            catch (Exception) {
                // Values that cannot be converted to a double fall back to "-", the same as NaN.
                return "-";
            }
        }

        internal static string GetProductLocation(out string fileName) {
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)) {
                // fileName is assigned inside the path expression, so it is set even when the App
                // Paths key is missing and the method returns null.
                using (var subkey = key.OpenSubKey($@"Software\Microsoft\Windows\CurrentVersion\App Paths\{fileName = GetProductFileName()}")) {
                    return subkey?.GetValue<string>("Path", null);
                }
            }
        }

        internal static string GetProductFileName() {
            switch (Product) {
                case Models.Product.微课通:
                    return "WeCourse.App.exe";
                case Models.Product.互动课堂:
                    return "MireRaApp.exe";
                case Models.Product.教学助手:
                    return "TeacherAssistant.exe";
                default:
                    // Any Product value outside the three listed cases has no executable name and
                    // throws.
                    throw new InvalidOperationException();
            }
        }
        internal static bool Is64BitProduct() {
            var productLocaction = GetProductLocation(out var productFileName);
            // Returns false when no install path is registered, without loading anything.
            return productLocaction != null && Assembly.ReflectionOnlyLoadFrom(Path.Combine(productLocaction, productFileName)).Is64BitProgram();
        }

        internal static void Restart() {
            // The new process gets no arguments, so GetProduct in it falls back to the saved
            // Product setting.
            Process.Start(Assembly.GetEntryAssembly().Location);
            Process.GetCurrentProcess().Kill();
            Application.Current.Shutdown(0);
            Environment.Exit(0);
        }

        private static Models.Product GetProduct() {
            // Element 1 is the first real argument after the program path; when it is missing or
            // not a Product value, the saved setting is used.
            if (Enum.TryParse(Environment.GetCommandLineArgs().ElementAtOrDefault(1), out Models.Product product)) {
                return product;
            } else {
                return Settings.Default.Product;
            }
        }

        private static void GetExportedValues() {
            using (var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(App).Assembly))) {
                using (var container = new CompositionContainer(catalog)) {
                    var diagnostics = GetSelectedDiagnostics();
                    Diagnostics = container.GetExportedValues<IDiagnostic>().OrderBy(diagnostic => diagnostic.Order).ToList().AsReadOnly();
                    // Without a saved selection, a diagnostic is selected when its Product flags
                    // include App.Product; for example flags A|B with App.Product A gives (A|B)&A
                    // == A. ToList runs the filter over every diagnostic, so IsSelected is also
                    // written for each one. With a saved selection, diagnostics match by full type
                    // name and IsSelected is not changed.
                    SelectedDiagnostics = (diagnostics is null ? Diagnostics.Where(diagnostic => diagnostic.IsSelected = (diagnostic.Product & App.Product) == App.Product) : Diagnostics.Where(diagnostic => diagnostics.Contains(diagnostic.GetType().FullName))).ToList().AsReadOnly();
                    Modules = container.GetExportedValues<IModule>().OrderBy(module => module.Order).ToList().AsReadOnly();
                }
            }
        }
    }
}
