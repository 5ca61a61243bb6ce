/*
 * Loads edition settings into one shared static VersionInfo and answers edition questions from it.
 * InitVersion reads Version.config from the application folder as JSON and falls back to
 * InitModel's built-in defaults when the file is absent or names no company. It then derives the
 * display titles from SoftType and fills the release notes. CheckVersionForCustomerService reads
 * CurrentVersion directly, so InitVersion must run first; CheckSoftTitleInfo runs it on demand,
 * and CheckTargetVersion needs no state.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Quanevel.Common.VersionInfo
{
    public class VersionManager
    {
        /// <summary>
        /// 当前版本信息
        /// </summary>
        public static VersionInfo CurrentVersion { get; set; }
        /// <summary>
        /// 初始化版本信息
        /// </summary>
        public static void InitVersion()
        {
            // BaseDirectory is the application's folder, so the file is found regardless of the
            // current working directory.
            string basepath = AppDomain.CurrentDomain.BaseDirectory;
            string versionFile = Path.Combine(basepath, "Version.config");
            if (File.Exists(versionFile))
            {
                // An empty or whitespace file makes DeserializeObject return null, which the next
                // check handles; malformed JSON throws and is not caught here.
                CurrentVersion = JsonConvert.DeserializeObject<VersionInfo>(File.ReadAllText(versionFile, Encoding.Default));
                // A file without a company name is dropped entirely, so its other keys are lost in
                // favour of the defaults.
                if (CurrentVersion == null || String.IsNullOrEmpty(CurrentVersion.Company))
                {
                    InitModel();
                }
                else
                {
                    // IsFull is set true only for a loaded file whose short name matches the
                    // default's, while InitModel itself leaves it false.
                    if ("示例企业".Equals(CurrentVersion.ShortCompany))
                    {
                        CurrentVersion.IsFull = true;
                    }
                }
                // InitModel already sets AppName, so this only fills a loaded file that omitted
                // it.
                if (String.IsNullOrEmpty(CurrentVersion.AppName))
                {
                    CurrentVersion.AppName = "移动端";
                }
            }
            else
            {
                InitModel();
            }
            // These titles overwrite any read from the file; a null or unlisted SoftType, such as
            // the default "0", takes the default branch.
            switch (CurrentVersion.SoftType)
            {
                case "13":
                    CurrentVersion.ResourceTitle = "校本资源";
                    CurrentVersion.SoftTitle = "合作方智慧教学系统";
                    break;
                case "15":
                    CurrentVersion.ResourceTitle = "校本资源";
                    CurrentVersion.SoftTitle = "教学资源系统";
                    break;
                case "18":
                    CurrentVersion.ResourceTitle = "集备资源";
                    CurrentVersion.SoftTitle = "合作版教学助手";
                    break;
                default:
                    CurrentVersion.ResourceTitle = "集备资源";
                    CurrentVersion.SoftTitle = "教学助手";
                    break;
            }
            // The first line is assigned rather than appended, so calling InitVersion again does
            // not duplicate the notes.
            CurrentVersion.Introduce = "1.优化了一师一优课视频全屏预览，用优课更加便捷；\r\n";
            CurrentVersion.Introduce += "2.优化了智能检测在线批阅流程，让检测批阅更流畅；\r\n";
            CurrentVersion.Introduce += "3.优化了校本资源上报流程，让校本资源共建更容易；\r\n";
            CurrentVersion.Introduce += "4.优化了我的班组管理功能，让分层教学更方便快捷；\r\n";
            CurrentVersion.Introduce += "5.优化了试卷中下载功能，解决公式显示异常的问题；\r\n";
            CurrentVersion.Introduce += "6.解决了微信重复绑定解绑，微信扫码登录异常问题；\r\n";
            CurrentVersion.Introduce += "7.解了了部分学科工具收藏、打开、提交等异常问题；\r\n";
            CurrentVersion.Introduce += "8.修复完善一些已知问题，使用更稳定、操作更便捷。";

        }
        /// <summary>
        /// Replaces CurrentVersion with a fresh object rather than filling the loaded one.
        /// </summary>
        private static void InitModel()
        {
            CurrentVersion = new VersionInfo()
            {
                Company = "示例企业集团",
                ShortCompany = "示例企业",
                CopyRight = "Copyright© 2017 Example Corp. All rights reserved",
                Src = "0",
                SoftType = "0",
                Platecode = "888888",
                Logincode = "888888",
                IsFull = false,
                SetQQInfo = false,
                SetHelpInfo = false,
                AppName = "移动端",
                ResourceTitle = "集备资源",
                SoftTitle = "教学助手",
            };
        }

        /// <summary>
        /// 检查目标版本
        /// </summary>
        /// <param name="softType"></param>
        /// <param name="softVersion"></param>
        /// <returns></returns>
        public static bool CheckTargetVersion(String softType, SoftwareVersion softVersion)
        {
            try
            {
                if (!String.IsNullOrEmpty(softType))
                {
                    // Values are compared by name, so "13" matches MidevelVersion. A number with
                    // no member gives null and the result is false.
                    Object version = Enum.GetName(typeof(SoftwareVersion), int.Parse(softType));
                    if (version != null && version.ToString().Equals(softVersion.ToString()))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // int.Parse throws for text such as "abc" or for numbers beyond int range, and
                // either case ends here as false.
                return false;
            }
        }
        /// <summary>
        /// 检查目标版本
        /// </summary>
        /// <returns></returns>
        public static bool CheckVersionForCustomerService()
        {
            try
            {
                String customtype = CurrentVersion.SoftType;
                if (!String.IsNullOrEmpty(customtype))
                {
                    // Example: SoftType "8" parses to ChangJiangVersion and returns true, while
                    // "0" returns false; a null CurrentVersion throws and the catch returns false.
                    int stype = int.Parse(customtype);
                    if (stype == (int)SoftwareVersion.ChangJiangVersion || stype == (int)SoftwareVersion.WelneTecVersion || stype == (int)SoftwareVersion.MidevelVersion || stype == (int)SoftwareVersion.NingXiaVersion)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 检查标题信息
        /// </summary>
        /// <returns></returns>
        public static String CheckSoftTitleInfo()
        {
            // Loads the settings on first use, so callers need not run InitVersion themselves.
            if (CurrentVersion == null)
            {
                InitVersion();
            }
            if (CurrentVersion != null && !String.IsNullOrEmpty(CurrentVersion.SoftTitle))
            {
                return CurrentVersion.SoftTitle;
            }
            // Same title as the default branch of InitVersion's switch.
            return "教学助手";
        }
    }
}
