using System;
using Microsoft.Win32;
using MireRa.Diagnostor;
using MireRa.Office.Applications;

namespace MireRa.Office.Runtime
{
    /// <summary>
    /// VSTO 加载项的注册与状态
    /// </summary>
    internal static class AddInManager
    {
        /// <summary>
        /// 加载项已连接（LoadBehavior 的最低位）
        /// </summary>
        private const int Connected = 1;

        private static string GetAddInKeyName(OfficeApplication application, string addInName) => $@"Software\Microsoft\Office\{application}\Addins\{addInName}";

        /// <summary>
        /// 判断加载项是否已注册并连接（当前用户的注册优先于本机）
        /// </summary>
        internal static bool IsConnected(OfficeApplication application, string addInName)
        {
            foreach (var hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (var key = hive.OpenSubKey(GetAddInKeyName(application, addInName)))
                {
                    if (key != null)
                        return (key.GetValue<int>("LoadBehavior", 0) & Connected) == Connected;
                }
            }
            return false;
        }

        /// <summary>
        /// 为当前用户注册部署清单所述的加载项，并将其加入信任列表
        /// </summary>
        /// <param name="deploymentManifest">部署清单（.vsto）</param>
        internal static void RegisterAddIn(Uri deploymentManifest)
        {
            using (var metadata = new SolutionMetadata(deploymentManifest, true, out var application, out var loadBehavior, out var addInName, out var friendlyName, out var description, out var publicKey))
            {
                metadata.Commit();
                using (var key = Registry.CurrentUser.CreateSubKey(GetAddInKeyName(application, addInName)))
                {
                    key.SetValue("Description", description);
                    key.SetValue("FriendlyName", friendlyName);
                    key.SetValue("LoadBehavior", loadBehavior, RegistryValueKind.DWord);
                    key.SetValue("Manifest", deploymentManifest + "|vstolocal");
                }
                using (var inclusion = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\VSTO\Security\Inclusion"))
                {
                    var entry = Array.Find(inclusion.GetSubKeyNames(), name =>
                    {
                        using (var key = inclusion.OpenSubKey(name))
                            return string.Equals(key?.GetValue("Url") as string, deploymentManifest.ToString(), StringComparison.OrdinalIgnoreCase);
                    }) ?? Guid.NewGuid().ToString();
                    using (var key = inclusion.CreateSubKey(entry))
                    {
                        key.SetValue("Url", deploymentManifest.ToString());
                        key.SetValue("PublicKey", publicKey);
                    }
                }
            }
        }
    }
}
