/*
 * Sends an object's public instance properties as a form-urlencoded POST body to the URL that
 * Address.GetUrl gives for an AdressEnum value, and returns the response decoded as UTF-8. GetData
 * builds the body for both the blocking GetRepose and the callback-based GetReposeAsync.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text;

namespace TeacherAssistant.CoursewareEditor.CommonUtils
{
    /// <summary>
    /// The true flag makes any code that references this class fail to compile.
    /// </summary>
    [Obsolete("已经作废此类，请使用HttpHelper类", true)]
    public class Severehelper : IDisposable
    {

        //获取封装数据
        private string GetData(object data)
        {
            //封装论文上传数据
            string resData = string.Empty;
            Type type = data.GetType();
            PropertyInfo[] pro = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var item in pro)
            {
                // An ampersand goes before every pair except the first, and values use their
                // string form, with null giving an empty value, so {A=1, B="x"} becomes "A=1&B=x".
                resData += string.Format("{0}{1}={2}", string.IsNullOrWhiteSpace(resData) ? "" : "&", item.Name, item.GetValue(data, null));
            }
            return resData;
        }

        public void GetReposeAsync(AdressEnum type, object data, Action<string, Exception> action)
        {
            using (WebClient client = new WebClient())
            {
                client.UploadDataCompleted += (s, e) =>
                {
                    // On failure the callback gets the error message in place of the response
                    // text, along with the exception.
                    if (e.Error == null)
                    {
                        action(Encoding.UTF8.GetString(e.Result), null);
                    }
                    else
                    {
                        action(e.Error.Message, e.Error);
                    }
                };
                //字段转字符
                var obj = Encoding.UTF8.GetBytes(GetData(data));
                client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                client.Headers.Add("ContentLength", obj.Length.ToString());
                client.UploadDataAsync(new Uri(Address.GetUrl(type)), "POST", obj);
            }
        }

        public string GetRepose(AdressEnum type, object data)
        {
            string result = "";
            using (WebClient client = new WebClient())
            {
                //字段转字符
                var obj = Encoding.UTF8.GetBytes(GetData(data));
                client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                client.Headers.Add("ContentLength", obj.Length.ToString());
                // A null proxy sends the request straight to the server.
                client.Proxy = null;
                //请求并获取返回
                var resultbyt = client.UploadData(new Uri(Address.GetUrl(type)), "POST", obj);
                result = Encoding.UTF8.GetString(resultbyt);
            }
            return result;
        }

        /// <summary>
        /// Each request creates and disposes its own WebClient, so this class holds nothing to
        /// release.
        /// </summary>
        public void Dispose()
        {
 
        }

        ~Severehelper()
        {
        }
    }
}
