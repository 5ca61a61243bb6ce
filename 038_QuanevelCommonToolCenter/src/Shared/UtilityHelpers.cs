// Belong to Quanevel.Common.Utility (039) by their namespace; internal here so they clash with no later public copy in 039.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.Utility
{
    internal class AsyncResult<T>
    {
        public T Result { get; set; }

        public Exception Error { get; set; }
    }

    internal static class AsyncHelper
    {
        public static void DoAsync(Action action)
        {
            Task.Factory.StartNew(action);
        }

        /// <summary>
        /// Runs func on a worker thread, then callback with its result or error on the caller's
        /// synchronization context (the UI thread), or on the worker when there is none.
        /// </summary>
        public static void DoAsync<T>(Func<T> func, Action<AsyncResult<T>> callback)
        {
            var context = SynchronizationContext.Current;
            Task.Factory.StartNew(() =>
            {
                var result = new AsyncResult<T>();
                try
                {
                    result.Result = func();
                }
                catch (Exception ex)
                {
                    result.Error = ex;
                }
                if (context != null)
                {
                    context.Post(o => callback(result), null);
                }
                else
                {
                    callback(result);
                }
            });
        }
    }

    internal static class JsonHelper
    {
        public static T DeSerialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    internal static class XmlHelper
    {
        public static string Serialize(object value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T DeSerialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    internal static class Ziplib
    {
        /// <summary>
        /// Unpacks the zip into the folder; false (logged) when it cannot.
        /// </summary>
        public static bool UnZip(string zipFile, string targetDirectory)
        {
            try
            {
                new FastZip().ExtractZip(zipFile, targetDirectory, null);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("解压失败:" + zipFile, ex);
                return false;
            }
        }
    }
}
