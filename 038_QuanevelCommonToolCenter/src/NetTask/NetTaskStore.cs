using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Quanevel.Common.NetTask
{
    /// <summary>
    /// The user's transfer records beside the program: Users\{userId}\Task\Upload\{id}.dat and
    /// Users\{userId}\Task\Download\{id}.dat, one task info each (JSON, rebuilt as the type its
    /// TypeName names). Restore queues the unfinished ones again after a login. The old format held
    /// all of a kind in Users\{userId}\Task\UploadTask.dat / DownloadTask.dat (a JSON array).
    /// </summary>
    public static class NetTaskStore
    {
        public static void SaveSingleUpload(string userId, string id, UploaderInfo info)
        {
            Save(Path.Combine(TaskDir(userId), "Upload"), id, info);
        }

        public static void SaveSingleDownload(string userId, string id, DownloadInfo info)
        {
            Save(Path.Combine(TaskDir(userId), "Download"), id, info);
        }

        public static UploaderInfo GetUploaderInfo(string userId, string id)
        {
            return Read<UploaderInfo>(Path.Combine(TaskDir(userId), "Upload", id + ".dat"));
        }

        public static DownloadInfo ReadDemoDownload(string userId, string id)
        {
            return Read<DownloadInfo>(Path.Combine(TaskDir(userId), "Download", id + ".dat"));
        }

        /// <summary>
        /// Queues (without starting) every stored upload and download that did not finish.
        /// </summary>
        public static void Restore(string userId)
        {
            var uploads = Files(Path.Combine(TaskDir(userId), "Upload")).Select(f => Read<UploaderInfo>(f));
            var downloads = Files(Path.Combine(TaskDir(userId), "Download")).Select(f => Read<DownloadInfo>(f));
            Queue(uploads, downloads);
        }

        public static void OldVersionRestore(string userId)
        {
            var uploads = ReadList<UploaderInfo>(Path.Combine(TaskDir(userId), "UploadTask.dat"));
            var downloads = ReadList<DownloadInfo>(Path.Combine(TaskDir(userId), "DownloadTask.dat"));
            Queue(uploads, downloads);
        }

        private static void Queue(IEnumerable<UploaderInfo> uploads, IEnumerable<DownloadInfo> downloads)
        {
            foreach (var info in uploads.Where(i => i != null && !i.IsFinished))
            {
                if (info.CreateTask() is Uploader task)
                    TransportManager<Uploader, UploadManager>.Instance.Add(task, false);
            }
            foreach (var info in downloads.Where(i => i != null && !i.IsFinished))
            {
                if (info.CreateTask() is Downloader task)
                    TransportManager<Downloader, DownloadManager>.Instance.Add(task, false);
            }
        }

        private static string TaskDir(string userId)
        {
            var baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(baseDir, "Users", userId, "Task");
        }

        private static IEnumerable<string> Files(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.dat") : new string[0];
        }

        private static void Save(string dir, string id, object info)
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, id + ".dat"), JsonConvert.SerializeObject(info));
        }

        private static T Read<T>(string file) where T : class
        {
            try
            {
                return File.Exists(file) ? ToInfo<T>(JObject.Parse(File.ReadAllText(file))) : null;
            }
            catch (Exception ex)
            {
                Utility.Logger.Log.Error("读取传输记录出错: " + file, ex);
                return null;
            }
        }

        private static List<T> ReadList<T>(string file) where T : class
        {
            try
            {
                if (!File.Exists(file))
                    return new List<T>();
                return JArray.Parse(File.ReadAllText(file)).OfType<JObject>().Select(ToInfo<T>).ToList();
            }
            catch (Exception ex)
            {
                Utility.Logger.Log.Error("读取传输记录出错: " + file, ex);
                return new List<T>();
            }
        }

        /// <summary>
        /// Rebuilds the task info as the type its TypeName names (searched in the loaded assemblies),
        /// else as T.
        /// </summary>
        private static T ToInfo<T>(JObject json) where T : class
        {
            var typeName = (string)json["TypeName"];
            var type = string.IsNullOrEmpty(typeName) ? null : AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null && typeof(T).IsAssignableFrom(t));
            return (T)json.ToObject(type ?? typeof(T));
        }
    }
}
