/*
 * Checks the installed .NET Framework against a minimum chosen from the Windows major version, and
 * can download and run an installer to meet it. GetFrameworkVersions reads the 32-bit HKLM NDP
 * setup keys into (label, version text) pairs sorted by label. DetectionAsync takes the last pair,
 * parses a version from its text and compares it with Required to set Currently, Status and
 * Warning. OnCommand starts FixitAsync, which runs the installer and, on success, calls
 * DetectionAsync again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32;
using MireRa.Diagnostor.Models;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// Provides Microsoft .NET Framework diagnostic.
    /// </summary>
    internal sealed class FrameworkDiagnostic : DiagnosticBase
    {
        public FrameworkDiagnostic() : base(".NET Framework", 1, Category.基础环境与组件, Product.所有)
        {
            // Windows major 6 or later needs 4.5.2, and earlier systems need 4.0. FixitAsync picks
            // its installer by the same split, so both must change together.
            Required =
                Environment.OSVersion.Version.Major >= 6 ? "4.5.2" : "4.0";
        }

        public override void DetectionAsync()
        {
            // The list is sorted by label, so this is the pair whose label sorts highest. An empty
            // list gives the default tuple with both items null.
            var frameworks = GetFrameworkVersions().LastOrDefault();

            // Every added pair has a non-null label, so this branch is reached only when nothing
            // was found.
            if (frameworks.Item1 == null && frameworks.Item2 == null)
            {
                Currently = null;
                Status = Status.检测失败;
                Warning = "未能检索到任何 .NET Framework 版本信息。";
                return;
            }
            // Currently gets the raw version text in the same expression. The regex takes the
            // first digit run with up to three dotted parts after it, so "2.0.50727 SP2" yields
            // "2.0.50727" and the SP suffix is dropped.
            var match = Regex.Match(Currently = frameworks.Item2, @"\b(?<Version>(?<Major>\d)+(?:\.(?<Minor>\d*))?(?:\.(?<Build>\d*))?(?:\.(?<Revision>\d*))?)");
            Version version;
            // Version.TryParse needs at least a major and a minor part, so a bare "4" fails and is
            // reported as no valid version.
            if (match.Success && Version.TryParse(match.Groups["Version"].Value, out version))
            {
                // Example: "4.7.03062" parses to 4.7.3062, which is at least 4.5.2, so it passes.
                // "4.0.30319" against 4.5.2 gives 点击修复.
                if (version >= new Version(Required))
                {
                    Status = Status.检测通过;
                    Warning = null;
                }
                else
                {
                    Status = Status.点击修复;
                    Warning = $"无法正常启动{App.Product}。";
                }
            }
            else
            {
                Status = Status.检测失败;
                Warning = "未能检索到任何有效的 .NET Framework 版本信息。";
            }
        }

        protected override void OnCommand()
        {
            // FixitAsync is async void, so the started task ends at its first await. FixitAsync
            // handles its own errors.
            Task.Factory.StartNew(FixitAsync);
        }

        /// <summary>
        /// Performs the fixit async.
        /// </summary>
        private async void FixitAsync()
        {
            try
            {
                // Every path below replaces this status: a fresh detection on success, or 修复失败 on
                // failure or exception.
                Status = Status.正在修复;

                var installer = Environment.OSVersion.Version.Major < 6 ?
                    // v4.0
                    ("dotNetFx40_Full_x86_x64.exe", Properties.Settings.Default.DownloadAddress + "dotNetFx40_Full_x86_x64.exe") :
                    // v4.5.2
                    ("NDP452-KB2901907-x86-x64-AllOS-ENU.exe", Properties.Settings.Default.DownloadAddress + "NDP452-KB2901907-x86-x64-AllOS-ENU.exe");

                // On success the registry is read again rather than assuming the installer raised
                // the version.
                if (await Fixit.StartAsync(installer.Item1, url: installer.Item2))
                {
                    DetectionAsync();
                }
                else
                {
                    // 失败
                    Status = Status.修复失败;
                }
            }
            catch (Exception e)
            {
                Status = Status.修复失败;
                Logger.Log<Logger.Default>.Error($"【环境检测】修复“{Name}”时发生错误：", e);
            }
        }

        /// <summary>
        /// Labels for v4 come from its Release value. Other frameworks keep their key name, such as
        /// "v3.5", as the label.
        /// </summary>
        private static ReadOnlyCollection<(string, string)> GetFrameworkVersions()
        {
            var list = new List<(string, string)>();

            using (var localMachineX32View = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var ndpKey = localMachineX32View.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {
                foreach (var versionKeyName in ndpKey.GetSubKeyNames())
                {
                    if (versionKeyName == "v4")
                    {
                        using (var subKey = ndpKey.OpenSubKey(@"v4\Full"))
                        {
                            if (subKey == null)
                            {
                                continue;
                            }
                            var releaseKeyValue = subKey.GetValue<int>("Release", 0);
                            var versionValue = subKey.GetValue<string>("Version", null);

                            // A Release of 0, the fallback given when the value is absent, counts
                            // as 4.0. The thresholds run from highest down, so the first match
                            // wins: Release 461814 passes 461808 and becomes "v4.7.2". A nonzero
                            // value below 378389 adds nothing.
                            if (releaseKeyValue == 0)
                            {
                                list.Add(("v4.0", versionValue));
                            }
                            else if (releaseKeyValue >= 528040)
                            {
                                list.Add(("v4.8", versionValue));
                            }
                            else if (releaseKeyValue >= 461808)
                            {
                                list.Add(("v4.7.2", versionValue));
                            }
                            else if (releaseKeyValue >= 461308)
                            {
                                list.Add(("v4.7.1", versionValue));
                            }
                            else if (releaseKeyValue >= 460798)
                            {
                                list.Add(("v4.7", versionValue));
                            }
                            else if (releaseKeyValue >= 394802)
                            {
                                list.Add(("v4.6.2", versionValue));
                            }
                            else if (releaseKeyValue >= 394254)
                            {
                                list.Add(("v4.6.1", versionValue));
                            }
                            else if (releaseKeyValue >= 393295)
                            {
                                list.Add(("v4.6", versionValue));
                            }
                            else if (releaseKeyValue >= 379893)
                            {
                                list.Add(("v4.5.2", versionValue));
                            }
                            else if (releaseKeyValue >= 378675)
                            {
                                list.Add(("v4.5.1", versionValue));
                            }
                            else if (releaseKeyValue >= 378389)
                            {
                                list.Add(("v4.5", versionValue));
                            }
                        }
                    }
                    // 2.0, 3.0, 3.5
                    else if (versionKeyName.StartsWith("v"))
                    {
                        using (var subKey = ndpKey.OpenSubKey(versionKeyName))
                        {
                            var install = subKey.GetValue<int>("Install", 0);
                            var version = subKey.GetValue<string>("Version", null);
                            // SP is read untyped and turned into text. When it is absent it stays
                            // the empty default, which the checks below treat as no service pack.
                            var sp = subKey.GetValue("SP", string.Empty).ToString();

                            if (install == 1 && !string.IsNullOrEmpty(sp))
                            {
                                list.Add((versionKeyName, $"{version} SP{sp}"));
                            }

                            // 2.0.50727 / 3.0.30729 / 3.5.30729
                            if (string.IsNullOrEmpty(version))
                            {
                                // When the key has no Version of its own, each subkey supplies
                                // Install and Version, and the subkey's name is added to the text.
                                foreach (var subKeyName in subKey.GetSubKeyNames())
                                {
                                    using (var subSubKey = subKey.OpenSubKey(subKeyName))
                                    {
                                        install = subSubKey.GetValue<int>("Install", 0);
                                        version = subSubKey.GetValue<string>("Version", null);
                                        if (!string.IsNullOrEmpty(version))
                                        {
                                            // sp is re-read only when this subkey has a Version.
                                            // Otherwise it keeps the value from the parent key or
                                            // from an earlier subkey.
                                            sp = subSubKey.GetValue("SP", string.Empty).ToString();
                                        }
                                        // Install 0 adds the bare version text. Install 1 adds the
                                        // version, the subkey name and, when sp is set, an SP
                                        // suffix. Other Install values add nothing.
                                        if (install == 0)
                                        {
                                            list.Add((versionKeyName, version));
                                        }
                                        else if (install == 1)
                                        {
                                            if (string.IsNullOrEmpty(sp))
                                            {
                                                list.Add((versionKeyName, $"{version} {subKeyName}"));
                                            }
                                            else
                                            {
                                                list.Add((versionKeyName, $"{version} {subKeyName} SP{sp}"));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Labels are compared as strings, so "v4.7.2" sorts before "v4.8". This order decides
            // which pair DetectionAsync treats as current.
            return list.OrderBy<(string, string), string>(selector => selector.Item1).ToList().AsReadOnly();
        }
    }
}
