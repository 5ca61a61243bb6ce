using System;
using System.Configuration;
using System.Windows;
using Newtonsoft.Json;

namespace Update
{
    /// <summary>
    /// 客户端升级：asks the update server (HTDomain + GetCheckNewUrl in appSettings) whether a version
    /// newer than the setting Version exists, and opens the window that downloads and starts it.
    /// </summary>
    public static class UpdateService
    {
        /// <summary>
        /// The newer version found by the last GetNewVersion; null when none was found.
        /// </summary>
        public static NewVersionJson newVersion;

        /// <summary>
        /// 当前客户端版本号 (appSettings Version).
        /// </summary>
        public static string Version
        {
            get { return ConfigurationManager.AppSettings["Version"]; }
        }

        /// <summary>
        /// 版本号的显示文字
        /// </summary>
        public static string VersionText
        {
            get { return "V" + Version; }
        }

        /// <summary>
        /// Returns the newer version, or null when the installed one is the latest. A failed
        /// request or an error answer throws.
        /// </summary>
        public static NewVersionJson GetNewVersion()
        {
            string url = ConfigurationManager.AppSettings["HTDomain"] + ConfigurationManager.AppSettings["GetCheckNewUrl"];
            string post = JsonConvert.SerializeObject(new
            {
                versionCode = Version,
                tag = ConfigurationManager.AppSettings["UpgradeFlag"],
                softType = ConfigurationManager.AppSettings["SoftType"]
            });
            string answer = HttpUtil.PostJson(url, post, 5000);
            CheckNewJson data = JsonConvert.DeserializeObject<CheckNewJson>(answer);
            if (data == null || data.result != "000000")
            {
                throw new ApplicationException("接口返回错误:" + answer);
            }
            newVersion = data.isNew == "1" ? data.data : null;
            return newVersion;
        }

        /// <summary>
        /// 退出登录时清除已查到的新版本
        /// </summary>
        public static void CleanVersion()
        {
            newVersion = null;
        }

        /// <summary>
        /// Shows the update window for the version last found, checking first when none is known;
        /// says so when the installed version is the latest.
        /// </summary>
        public static void ShowUpdateWindow(Func<bool> beforeInstall, Window owner)
        {
            if (newVersion == null)
            {
                GetNewVersion();
            }
            if (newVersion == null)
            {
                LocalMessageBoxShow.Show("提示", "当前版本是最新版本！", false, owner);
                return;
            }
            ShowUpdateWindow(newVersion, beforeInstall, owner);
        }

        /// <summary>
        /// Shows the update window for the version: it downloads the package and, once
        /// beforeInstall returns true, starts it and closes the program.
        /// </summary>
        public static void ShowUpdateWindow(NewVersionJson version, Func<bool> beforeInstall, Window owner)
        {
            UpdateWindow window = new UpdateWindow(version, beforeInstall);
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            window.ShowDialog();
        }

        /// <summary>
        /// The address the package is downloaded from: the full installer when given, else the
        /// upgrade package.
        /// </summary>
        public static string GetPackageUrl(NewVersionJson version)
        {
            return string.IsNullOrEmpty(version.fileUrl) ? version.upgradePackage : version.fileUrl;
        }
    }
}
