/*
 * Turns the JSON response for "coursecenter_api/cloud/cloudList" into MediaResourcesModel entries
 * and a record count. Init sets ReturnCode from "result". It then maps each data.list element
 * field by field, copying the page-level recordCount, currPage and pageSize into every entry.
 * Exceptions raised during the mapping are caught and dropped. In that case the list is left empty
 * and the count keeps the value from the previous call.
 */
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

    internal class MediaResourcesInfoJsonModel : ModelBase
    {
        private int counts;
        private List<MediaResourcesModel> models = new List<MediaResourcesModel>();

        public MediaResourcesInfoJsonModel()
        {
            base.NameSpace = "coursecenter_api/cloud/cloudList";
        }

        public override void Init(string result)
        {
            System.Func<JToken, MediaResourcesModel> selector = null;
            // Only the list is cleared here. counts is not reset, so a failed mapping keeps the
            // previous count.
            this.models.Clear();
            // Parse and the ReturnCode read sit outside the try block, so text that is not JSON
            // still throws to the caller.
            JObject json = JObject.Parse(result);
            this.ReturnCode = (string)json["result"];
            try
            {
                if (selector == null)
                {
                    selector = x => new MediaResourcesModel { 
                        Count = (int)json["data"]["pageInfo"]["recordCount"],
                        CurrentPage = (int)json["data"]["pageInfo"]["currPage"],
                        PageSize = (int)json["data"]["pageInfo"]["pageSize"],
                        Course_ware_describe = string.IsNullOrEmpty((string)x["intro"]) ? "无" : ((string)x["intro"]),
                        Course_ware_author = (string)x["creatorName"],
                        Course_ware_id = (string)x["resId"],
                        Course_ware_name = (string)x["title"],
                        showSpaceUrl = (string)x["showSpaceUrl"],
                        File_flmoat = (string)x["fileExt"],
                        File_name = ((((string)x["title"]).Split(new char[] { '.' }).Last() == ((string)x["fileExt"])) ? ((string)x["title"]) : ((((string)x["title"]) + "." + ((string)x["fileExt"])))),
                        File_size = (string)x["fileSize"],
                        H5Data = (string)x["h5Data"],
                        File_length = (long)x["fileLength"],
                        Update_time = (string)x["createDate"],
                        File_save_path = (string)x["downUrl"],
                        ClassfiitonId = (string)x["classfiitonId"],
                        CollectedCount = (int)x["collectedCount"],
                        CreatorId = (string)x["creatorId"],
                        DownCount = (int)x["downCount"],
                        DownUrl = (string)x["downUrl"],
                        CreateTime = (string)x["createTime"],
                        ModifyTime = (string)x["modifyTime"],
                        CourseId = (string)x["courseId"],
                        Fid = (string)x["fid"],
                        Score = (double)x["score"],
                        Source = (string)x["source"],
                        ThumbnailUrl = (string)x["thumbnailUrl"],
                        Title = (string)x["title"],
                        ViewCount = (int)x["viewCount"]
                    };
                }
                // ToList forces every element to be mapped inside the try block. One bad element
                // therefore discards the whole page, and models stays the empty list cleared
                // above.
                this.models = (from token in json["data"]["list"].Select<JToken, MediaResourcesModel>(selector) select token).ToList<MediaResourcesModel>();
                // Reached only when every element mapped without error.
                this.counts = (int)json["data"]["pageInfo"]["recordCount"];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is the same list instance that Init clears, so a reference kept by a caller is
        /// emptied on the next call.
        /// </summary>
        public List<MediaResourcesModel> MediaResourcesModels
        {
            get
            {
                return this.models;
            }
            set
            {
                this.models = value;
            }
        }

        public string ReturnCode { get; private set; }

        public int MediaResourcesCounts
        {
            get
            {
                return this.counts;
            }
            set
            {
                this.counts = value;
            }
        }
    }
}
