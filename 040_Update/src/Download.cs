using System;
using System.IO;
using System.Net;

namespace Update
{
    /// <summary>
    /// 下载文件：把地址的内容写到本地文件，边下边报告进度
    /// </summary>
    public class Download
    {
        /// <summary>
        /// Bytes received and total bytes (-1 when the server does not tell).
        /// </summary>
        public event Action<long, long> ProgressChanged;

        public string Url { get; private set; }
        public string FilePath { get; private set; }

        public Download(string url, string filePath)
        {
            Url = url;
            FilePath = filePath;
        }

        /// <summary>
        /// Downloads into a .tmp file first and renames it when complete, so a broken download
        /// leaves no file under the final name. Failures throw.
        /// </summary>
        public void Start()
        {
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string tmp = FilePath + ".tmp";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (FileStream output = new FileStream(tmp, FileMode.Create, FileAccess.Write))
            {
                long total = response.ContentLength;
                long received = 0;
                byte[] buffer = new byte[81920];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    received += read;
                    if (ProgressChanged != null)
                    {
                        ProgressChanged(received, total);
                    }
                }
            }
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            File.Move(tmp, FilePath);
        }
    }
}
