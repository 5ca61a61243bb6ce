/*
 * Loads the application's version settings from a JSON "Version.config" file in the base directory
 * into the static CurrentVersion, falling back to built-in defaults when the file is absent or
 * names no company. CheckTargetVersion then compares a numeric soft-type string with a
 * SoftwareVersion member by name.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace Quanevel.Common.Utility
{
    /// <summary>
    /// 版本类型
    /// </summary>
    public enum  SoftwareVersion
    {
        /// <summary>
        /// 标准版
        /// </summary>
        StandardVersion=0,
        /// <summary>
        /// 通用版
        /// </summary>
        CountryVersion=1,
        /// <summary>
        /// Numbers 2–5, 10 and 11 have no member, so CheckTargetVersion returns false for them.
        /// </summary>
        WelneTecVersion=6,
        InternationalVersion=7,
        ChangJiangVersion=8,
        NingXiaVersion=9,
        /// <summary>
        /// 小学版
        /// </summary>
        PrimaryVersion=12,
        MidevelVersion=13
    }
    public class VersionManager
    {
        /// <summary>
        /// Null until InitVersion runs, so callers must run InitVersion first.
        /// </summary>
        public static VersionInfo CurrentVersion { get; set; }

        public static void InitVersion()
        {
            string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Version.config");
            if (System.IO.File.Exists(path))
            {
                // Nothing here catches errors, so malformed JSON makes the deserializer throw out
                // of InitVersion. An empty file yields null and takes the default branch.
                CurrentVersion = JsonConvert.DeserializeObject<VersionInfo>(System.IO.File.ReadAllText(path, Encoding.Default));
                if(CurrentVersion==null || string.IsNullOrEmpty(CurrentVersion.Company))
                { 
                    InitModel();
                }
                else
                {
                    // IsFull is forced on only when the configured short name equals the default
                    // short name used in InitModel.
                    if (CurrentVersion.ShortCompany == "示例教育")
                    {
                        CurrentVersion.IsFull = true;
                    }
                }
                // This also runs after the InitModel fallback, which already sets AppName, so it
                // only fills a missing name read from the file.
                if(string.IsNullOrEmpty(CurrentVersion.AppName))
                    CurrentVersion.AppName = "家校帮";
            }
            else
            {
                InitModel();
            }
        }

        /// <summary>
        /// 初始化一个对象
        /// </summary>
        private static void InitModel()
        {
            CurrentVersion = new VersionInfo()
            {
                Company = "示例教育科技有限公司",
                ShortCompany = "示例教育",
                CopyRight = "Copyright© 2017 Example. All rights reserved",
                Src = "0",
                SoftType = "0",
                Platecode = "888888",
                Logincode = "888888",
                IsFull=false,
                SetQQInfo=false,
                SetHelpInfo=false,
                AppName="家校帮"
            };
        }


        #region 检测当前版本

        public static bool CheckTargetVersion(string softType, SoftwareVersion softVersion)
        {
            // int.Parse throws on non-numeric text. For a number with no enum member, GetName
            // returns null and the compare is false. For example, "8" gives "ChangJiangVersion",
            // which matches ChangJiangVersion and returns true.
            if (!string.IsNullOrEmpty(softType) && string.Equals(Enum.GetName(typeof(SoftwareVersion), int.Parse(softType)), softVersion.ToString()))
            {
                return true;
            }
            return false;
        } 

        #endregion
    }

    public class VersionInfo
    {
        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("shortcompany")]
        public string ShortCompany { get; set; }

        [JsonProperty("copyright")]
        public string CopyRight { get; set; }

        [JsonProperty("platecode")]
        public string Platecode { get; set; }

        [JsonProperty("logincode")]
        public string Logincode { get; set; }

        [JsonProperty("src")]
        public string Src { get; set; }

        [JsonProperty("softtype")]
        public string SoftType { get; set; }


        [JsonProperty("appname")]
        public string AppName { get; set; }


        [JsonProperty("setqqinfo")]
        public bool SetQQInfo { get; set; }

        [JsonProperty("sethelpinfo")]
        public bool SetHelpInfo { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so it binds by its own property name.
        /// </summary>
        public bool IsFull { get; set; }
    }
}
