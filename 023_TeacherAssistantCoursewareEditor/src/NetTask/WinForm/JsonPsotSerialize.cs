using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace Quanevel.Common.NetTask.WinForm.DownloadPluginStart
{
    /// <summary>
    /// Posts an object as JSON on a worker thread and hands the answer, read into the shape of the
    /// template, to the callback on the dispatcher (or on the worker thread when there is none).
    /// </summary>
    public static class JsonPsotSerialize
    {
        public static void BeginInvoke<T>(string url, object data, T template, Action<Exception, T> callback, int timeout, Dispatcher dispatcher = null)
        {
            new Thread(() =>
            {
                Exception error = null;
                T result = default(T);
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    request.Timeout = timeout;
                    request.ReadWriteTimeout = timeout;
                    byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        result = JsonConvert.DeserializeAnonymousType(reader.ReadToEnd(), template);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                if (callback == null)
                {
                    return;
                }
                if (dispatcher != null)
                {
                    dispatcher.BeginInvoke(new Action(() => callback(error, result)));
                }
                else
                {
                    callback(error, result);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
