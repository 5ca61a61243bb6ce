/*
 * Reads appSettings values through one shared instance. Once SetConfiguration has stored a
 * Configuration, lookups go to that object; otherwise they go to ConfigurationManager.AppSettings.
 * Both paths give null for a missing key.
 */
using System;
using System.Configuration;

namespace WindowsServiceHost
{
    public class ConfigurationManagerExtend
    {

        #region  创建单例

        static ConfigurationManagerExtend instance = null;
        static object objlock = new object();

        /// <summary>
        /// 创建单例
        /// </summary>
        public static ConfigurationManagerExtend Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objlock)
                    {
                        if (instance == null)
                        {
                            instance = new ConfigurationManagerExtend();
                        }
                    }
                }
                return instance;
            }
        }

        #endregion

        public void SetConfiguration(Configuration c)
        {
            // Writes through Instance, so calling it on any object changes what the singleton
            // reads.
            Instance.configuration = c;
        }

        public String Get(String value)
        {
            // Without an explicit configuration, the process's own config file is read.
            if (configuration == null)
            {
                return ConfigurationManager.AppSettings[value];
            }

            KeyValueConfigurationElement element = configuration.AppSettings.Settings[value];

            if (element != null)
            {
                return element.Value;
            }

            return null;
        }
        private Configuration configuration;
    }
}
