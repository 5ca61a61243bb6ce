using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;

namespace MireRa.Diagnostor.Views
{
    /// <summary>
    /// 系统信息页
    /// </summary>
    internal sealed partial class SystemInformationPage : PageBase
    {
        /// <summary>
        /// 系统信息（名称、按需读取的值；读不到时值为 null）
        /// </summary>
        public static ReadOnlyCollection<KeyValuePair<string, Lazy<string>>> Informations { get; } = new List<KeyValuePair<string, Lazy<string>>>()
        {
            Information("计算机名", () => Environment.MachineName),
            Information("操作系统", () => Query("Win32_OperatingSystem", "Caption")),
            Information("处理器", () => Query("Win32_Processor", "Name")),
            Information("内存", () => Query("Win32_ComputerSystem", "TotalPhysicalMemory") is string memory ? App.NumberToSizeString(memory) : null),
            Information("显卡", () => Query("Win32_VideoController", "Name")),
        }.AsReadOnly();

        public SystemInformationPage() : base(1, "系统信息")
        {
            this.InitializeComponent();
            this.IC_Informations.ItemsSource = Informations;
        }

        private static KeyValuePair<string, Lazy<string>> Information(string name, Func<string> value) => new KeyValuePair<string, Lazy<string>>(name, new Lazy<string>(value));

        /// <summary>
        /// 查询 WMI 类的一个属性，多个对象时每行一个；查询失败时为 null
        /// </summary>
        private static string Query(string @class, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {@class}"))
                {
                    return string.Join(Environment.NewLine, searcher.Get().Cast<ManagementObject>().Select(managementObject => managementObject[property]?.ToString().Trim()));
                }
            }
            catch (Exception ex)
            {
                Logger.Log<Logger.Default>.Warn($"读取“{@class}.{property}”时产生异常：", ex);
                return null;
            }
        }
    }
}
