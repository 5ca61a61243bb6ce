using CommandLine;

namespace MireRa.Diagnostor
{
    /// <summary>
    /// 命令行参数
    /// </summary>
    internal sealed class CommandOptions
    {
        /// <summary>
        /// 导出报告时收集的日志文件扩展名，多个以逗号分隔
        /// </summary>
        [Option("log-extension", HelpText = "日志文件扩展名，多个以逗号分隔，默认 log。")]
        public string LogExtension { get; set; }
    }
}
