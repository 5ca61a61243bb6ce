using System.Linq;

namespace Quanevel.Common.NetTask
{
    public class UploadManager : TransportManager<Uploader, UploadManager>
    {
        public void RemoveTask(string ID)
        {
            // Like DownloadManager: the first task with the Id; none matching does nothing.
            Uploader info = TaskList.Where(f => f.Id == ID).FirstOrDefault();
            if (info != null)
            {
                Remove(info);
            }
        }
    }
}
