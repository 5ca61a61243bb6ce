using System.Configuration;

namespace TeacherAssistant.Core
{
    /// <summary>
    /// 配置节ThirdPartnerConfig:第三方平台的应用参数(Partners)
    /// </summary>
    public class ThirdPartnerConfig : ConfigurationSection
    {
        [ConfigurationProperty("Partners", IsDefaultCollection = false)]
        [ConfigurationCollection(typeof(ThirdPartnerElementCollection))]
        public ThirdPartnerElementCollection Partners
        {
            get { return (ThirdPartnerElementCollection)base["Partners"]; }
        }
    }

    public class ThirdPartnerElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ThirdPartnerElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ThirdPartnerElement)element).PlatFormCode;
        }
    }

    /// <summary>
    /// 一个第三方平台:平台编码与其AppId、AppKey、AppUrl
    /// </summary>
    public class ThirdPartnerElement : ConfigurationElement
    {
        [ConfigurationProperty("PlatFormCode", IsKey = true, IsRequired = true)]
        public string PlatFormCode
        {
            get { return (string)base["PlatFormCode"]; }
        }

        [ConfigurationProperty("AppId")]
        public string AppId
        {
            get { return (string)base["AppId"]; }
        }

        [ConfigurationProperty("AppKey")]
        public string AppKey
        {
            get { return (string)base["AppKey"]; }
        }

        [ConfigurationProperty("AppUrl")]
        public string AppUrl
        {
            get { return (string)base["AppUrl"]; }
        }
    }
}
