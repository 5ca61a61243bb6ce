using System;
using System.IO;
using System.Threading;
using Quanevel.Common.Utility.Logger;

namespace Quanevel.Common.NetTask.CopyFile
{
    /// <summary>
    /// Copies one file on a background thread, reporting CopyProgress (0..1) through CopyFile,
    /// then CopyFileComplete (and RefreshData when IsRefreshData), or ErrorEvent on a failure.
    /// </summary>
    public class CopyFileInfo
    {
        private const int BufferSize = 1024 * 1024;

        public Action CopyFile;
        public Action RefreshData;
        public Action ErrorEvent;
        public Action CopyFileComplete;

        public double CopyProgress { get; private set; }

        public bool IsRefreshData { get; set; }

        public void ExcuteCopyThread(string source, string target)
        {
            var thread = new Thread(() => Copy(source, target)) { IsBackground = true };
            thread.Start();
        }

        private void Copy(string source, string target)
        {
            try
            {
                string dir = Path.GetDirectoryName(target);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                using (var input = new FileStream(source, FileMode.Open, FileAccess.Read))
                using (var output = new FileStream(target, FileMode.Create, FileAccess.Write))
                {
                    long total = input.Length;
                    long done = 0;
                    var buffer = new byte[BufferSize];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        CopyProgress = total == 0 ? 1 : (double)done / total;
                        CopyFile?.Invoke();
                    }
                }
                CopyProgress = 1;
                CopyFileComplete?.Invoke();
                if (IsRefreshData)
                    RefreshData?.Invoke();
            }
            catch (Exception ex)
            {
                Log.Error("复制文件失败: " + source, ex);
                ErrorEvent?.Invoke();
            }
        }
    }
}
