using System.Configuration;

namespace MireRa.Diagnostor.Properties
{
    /// <summary>
    /// 程序设置（applicationSettings 节，App.SaveSelectedDiagnostics 直接改写配置文件）
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// 要检测的产品
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("教学助手")]
        public Models.Product Product => (Models.Product)this[nameof(Product)];

        /// <summary>
        /// 选择的检测项（Base64），空为产品默认项
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string Diagnostics => (string)this[nameof(Diagnostics)];

        /// <summary>
        /// 修复时下载安装程序的地址
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8080/installers/")]
        public string DownloadAddress => (string)this[nameof(DownloadAddress)];
    }
}
