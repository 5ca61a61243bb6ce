/*
 * Singleton service that asks the resource server for download URLs and for preview and thumbnail
 * data by file id. Both queries post a JSON body with "type" set to "1" and "fidArr" set to the
 * ids, with a timeout argument of 10000. They then take the list out of the reply with GetData.
 * GetResourceInfoDicByFids turns the download list into a dictionary keyed by fid. The classes
 * below it are plain holders whose JsonProperty names match the reply's keys.
 */
using System.Collections.Generic;
using Quanevel.Common.Network;
using Newtonsoft.Json.Linq;
using TeacherAssistant.Core;
using Quanevel.Common.Utility;
using Newtonsoft.Json;

namespace TeacherAssistant.Services
{
    public class ResourceInfoManager
    {
        /// <summary>
        /// 获取Instance对象
        /// </summary>
        public static ResourceInfoManager Instance
        {
            get { return _Instance; }
        }
        /// <summary>
        /// Created once, when the class is first used, and exposed only through the read-only
        /// Instance.
        /// </summary>
        private static readonly ResourceInfoManager _Instance = new ResourceInfoManager();
        public Dictionary<string, ResourceInfo> GetResourceInfoDicByFids(string[] fids)
        {
            // Null or empty input returns null rather than an empty dictionary, so callers must
            // handle both.
            if (fids != null && fids.Length > 0)
            {
                Dictionary<string, ResourceInfo> dic = new Dictionary<string, ResourceInfo>();

                ResourceInfo info;
                // A null list from the server is treated as empty, which gives an empty
                // dictionary.
                var downList = GetDownloadUrl(fids) ?? new List<ResourceDownInfo>();
                foreach (var i in downList)
                {
                    // Only Fid and DownUrl are filled; the other ResourceInfo fields stay null.
                    info = new ResourceInfo();
                    info.Fid = i.Fid;
                    info.DownUrl = i.DownUrl;

                    // When a fid appears more than once, the first entry wins: [{a,u1},{a,u2}]
                    // maps a to u1.
                    if (!dic.ContainsKey(info.Fid))
                        dic.Add(info.Fid, info);

                }
                return dic;
            }
            else
                return null;
        }


        public IList<ResourcePreInfo> GetPlayPrevAndThumbUrl(string[] fids)
        {
            // The ids are sent as a JSON array under "fidArr".
            var jo = new JObject(new JProperty("type", "1"), new JProperty("fidArr", fids));
            var res = HttpHelperEx.HttpPost(AppConfig.GetPlayPrevAndThumbUrl, jo.ToString(), 10000, "application/json;charset=utf-8");
            // Returns the list under the "playPrevAndThumb" key of the unwrapped data.
            var datas = res.GetData<ResourcePreInfoData>();
            return datas.List;
        }

        public IList<ResourceDownInfo> GetDownloadUrl(string[] fids)
        {
            var jo = new JObject(new JProperty("type", "1"), new JProperty("fidArr", fids));
            var res = HttpHelperEx.HttpPost(AppConfig.GetDownloadUrl, jo.ToString(), 10000, "application/json;charset=utf-8");
            // The list is read from the "downUrlArr" key of the unwrapped data.
            var datas = res.GetData<ResourceDownInfoData>();
            return datas.List;
        }
    }

    /// <summary>
    /// Plain holder for one resource's URLs and type. GetResourceInfoDicByFids fills only Fid and
    /// DownUrl.
    /// </summary>
    public class ResourceInfo
    {
        private string fid;
        /// <summary>
        /// 资源id
        /// </summary>
        public string Fid
        {
            get { return fid; }
            set { fid = value; }
        }
        private string downUrl;
        /// <summary>
        /// 资源下载地址
        /// </summary>
        public string DownUrl
        {
            get { return downUrl; }
            set { downUrl = value; }
        }
        private string fileExt;
        /// <summary>
        /// 资源后缀名
        /// </summary>
        public string FileExt
        {
            get { return fileExt; }
            set { fileExt = value; }
        }
        /// <summary>
        /// The field and property keep the spelling "Tye", which matches the "fileTye" key in
        /// ResourcePreInfo.
        /// </summary>
        private string fileTye;
        /// <summary>
        /// 资源类型（0视频、1音频、2图片、3文本、4word、5ppt、6pdf、7未知）
        /// </summary>
        public string FileTye
        {
            get { return fileTye; }
            set { fileTye = value; }
        }
        private string playUrl;
        /// <summary>
        /// 资源播放地址（视频、音频、图片、文本、word、excel、ppt、pdf播放）（caches/mp4/50149752/335301741/index.m3u8）
        /// </summary>
        public string PlayUrl
        {
            get { return playUrl; }
            set { playUrl = value; }
        }
        private string prevUrl;
        /// <summary>
        /// 文本内容预览地址
        /// </summary>
        public string PrevUrl
        {
            get { return prevUrl; }
            set { prevUrl = value; }
        }
        private string thumbnailUrl;
        /// <summary>
        /// 资源缩略图下载地址
        /// </summary>
        public string ThumbnailUrl
        {
            get { return thumbnailUrl; }
            set { thumbnailUrl = value; }
        }
    }

    ///<summary>
    /// 资源下载地址信息数据
    ///</summary>
    public class ResourceDownInfoData
    {
        /// <summary>
        /// 下载信息 List
        /// </summary>
        [JsonProperty("downUrlArr")]
        public List<ResourceDownInfo> List { get; set; }
    }

    /// <summary>
    /// 资源下载地址信息
    /// </summary>
    public class ResourceDownInfo
    {
        /// <summary>
        /// 资源id
        /// </summary>
        [JsonProperty("fid")]
        public string Fid { get; set; }

        /// <summary>
        /// 资源下载地址
        /// </summary>
        [JsonProperty("downUrl")]
        public string DownUrl { get; set; }
    }

    ///<summary>
    /// 资源预览信息数据
    ///</summary>
    public class ResourcePreInfoData
    {
        /// <summary>
        /// 预览信息 List
        /// </summary>
        [JsonProperty("playPrevAndThumb")]
        public List<ResourcePreInfo> List { get; set; }
    }

    /// <summary>
    /// 资源预览信息
    /// </summary>
    public class ResourcePreInfo
    {
        /// <summary>
        /// 资源id
        /// </summary>
        [JsonProperty("fid")]
        public string Fid { get; set; }

        /// <summary>
        /// 资源后缀名
        /// </summary>
        [JsonProperty("fileExt")]
        public string FileExt { get; set; }

        /// <summary>
        /// 资源类型（0视频、1音频、2图片、3文本、4word、5ppt、6pdf、7未知）
        /// </summary>
        [JsonProperty("fileTye")]
        public string FileTye { get; set; }

        /// <summary>
        /// 资源播放地址（视频、音频、图片、文本、word、excel、ppt、pdf播放）（caches/mp4/50149752/335301741/index.m3u8）
        /// </summary>
        [JsonProperty("playUrl")]
        public string PlayUrl { get; set; }

        /// <summary>
        /// office格式转换(resource_dispatch)的4种状态（0初始化，1转换成功，2转换失败，3转换中）
        /// </summary>
        [JsonProperty("officeTransFlag")]
        public string OfficeTransFlag { get; set; }

        /// <summary>
        /// 转换任务的标识
        /// </summary>
        [JsonProperty("transformId")]
        public string TransformId { get; set; }

        /// <summary>
        /// 转换文件的路径
        /// </summary>
        [JsonProperty("transfromPath")]
        public string TransfromPath { get; set; }
        /// <summary>
        /// 文本内容预览地址
        /// </summary>
        [JsonProperty("prevUrl")]
        public string PrevUrl { get; set; }

        /// <summary>
        /// 资源缩略图下载地址
        /// </summary>
        [JsonProperty("thumbnailUrl")]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// 持续时间（单位秒）
        /// </summary>
        [JsonProperty("durationInSecond")]
        public string DurationInSecond { get; set; }
    }
}
