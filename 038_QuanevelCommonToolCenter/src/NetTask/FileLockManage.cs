namespace Quanevel.Common.NetTask.Upload
{
    /// <summary>
    /// The locks upload tasks hold on their source files, by task id. The uploader here opens the
    /// file only while it sends it, so when a task completes nothing of it is left to release.
    /// </summary>
    public static class FileLockManage
    {
        public static void UnLockFile(string id)
        {
        }
    }
}
