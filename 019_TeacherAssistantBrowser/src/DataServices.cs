using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MireRa.Logger;

namespace TeacherAssistant.Browser
{
    public static class DataServices
    {
        /// <summary>
        /// 从本程序配置(appSettings TicketUrl)的地址获取ticket，失败返回null
        /// </summary>
        public static async Task<string> GetTicketAsync()
        {
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(typeof(DataServices).Assembly.Location);
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    return (await client.DownloadStringTaskAsync(config.AppSettings.Settings["TicketUrl"].Value)).Trim();
                }
            }
            catch (Exception ex)
            {
                Log<Default>.Error("获取ticket失败", ex);
                return null;
            }
        }
    }
}
