/*
 * Turns a JSON paging response into a list of MediaResourcesModel entries and a record count. Init
 * stores the "result" string in ReturnCode. Only when data.totalCount is non-zero does it map each
 * element of data.list through a lambda that builds one model, and then it stores the page's
 * recordCount. The lambda works out a file extension and a file name from fileExt, title and
 * productName, and builds the save path from fid through IPConfig.GetResDownloadUrl. Callers read
 * MediaResourcesModels and MediaResourcesCounts after Init, and each call replaces both.
 */
namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TeacherAssistant.CoursewareEditor.CommonUtils;
    using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;

    /// <summary>
    /// Unlike MediaResourcesInfoJsonModel, Init has no catch, so any failure while mapping a list
    /// element propagates to the caller.
    /// </summary>
    internal class ClassicResourcesInfoJsonModel : ModelBase
    {
        private int counts;
        private List<MediaResourcesModel> models = new List<MediaResourcesModel>();

        public ClassicResourcesInfoJsonModel()
        {
            base.NameSpace = "";
        }

        public override void Init(string result)
        {
            System.Func<JToken, MediaResourcesModel> func = null;
            // Clearing first means a zero totalCount leaves an empty list and a zero count.
            this.models.Clear();
            this.counts = 0;
            // Parse throws on text that is not JSON. At that point the list is already cleared and
            // the count is already zero.
            JObject json = JObject.Parse(result);
            this.ReturnCode = (string)json["result"];
            // If data or totalCount is absent, this line throws before any list element is read.
            if ((int)json["data"]["totalCount"] != 0)
            {
                if (func == null)
                {
                    // The lambda captures json, so every model copies the same page-level
                    // recordCount into Count.
                    func = x => {
                        MediaResourcesModel model = new MediaResourcesModel { 
                            Count = (int)json["data"]["pageInfo"]["recordCount"],
                            Course_ware_describe = "无",
                            Course_ware_author = (string)x["userName"],
                            Course_ware_id = (string)x["resIdList"][0],
                            CourseId = (string)x["resIdList"][0],
                            File_size = (string)x["fileSize"],
                            H5Data = (string)x["h5Data"],
                            File_length = (long)x["fileLength"],
                            Update_time = (string)x["createTime"],
                            Fid = (string)x["fid"],
                            File_save_path = IPConfig.GetResDownloadUrl((string)x["fid"])
                        };
                        // The extension comes from fileExt when that is non-empty. Otherwise it is
                        // the last dot-separated segment of title, or of productName when title is
                        // also empty. Examples: fileExt "", title "lesson.ppt" gives "ppt";
                        // fileExt "", title "", productName "a.b.mp4" gives "mp4"; a title with no
                        // dot, such as "intro", gives "intro".
                        string ext = (string)x["fileExt"];
                        string title = (string)x["title"];
                        model.Title = title;
                        string prod = (string)x["productName"];
                        string fileExt = model.File_flmoat = (ext == "") ? ((title == "") ? prod.Split(new char[] { '.' }).Last() : title.Split(new char[] { '.' }).Last()) : ext;
                        // The extension is appended only when the name does not already end with
                        // it as its last dot segment. Title "lesson" with ext "ppt" gives
                        // "lesson.ppt", and "lesson.ppt" stays unchanged. When title is empty,
                        // productName is used the same way.
                        model.File_name = (title != "") ? ((title.Split(new char[] { '.' }).Last() == fileExt) ? title : ((title + "." + fileExt))) : ((prod.Split(new char[] { '.' }).Last() == fileExt) ? prod : ((prod + "." + fileExt)));
                        model.Course_ware_name = model.File_name;
                        model.ChapterId = (string)x["chapterId"];
                        model.ClassfiitonId = (string)x["classificationId"];
                        model.CollectedCount = (int)x["collectedCount"];
                        model.CommentCount = (int)x["commentCount"];
                        model.CreateTime = (string)x["createTime"];
                        model.CreatorId = (string)x["userId"];
                        model.DownCount = (int)x["downCount"];
                        model.DownUrl = (string)x["downloadUrl"];
                        model.ModifyTime = (string)x["modifyTime"];
                        model.Score = (double)x["score"];
                        JToken token2 = x["thumbnailUrlList"];
                        // The first thumbnail URL is used, or an empty string when the list has no
                        // entries.
                        model.ThumbnailUrl = (token2.Count<JToken>() > 0) ? ((string)token2[0]) : "";
                        // An empty-string viewCount leaves ViewCount at its default and does not
                        // reach the int cast.
                        if ((string)x["viewCount"] != "")
                        {
                            model.ViewCount = (int)x["viewCount"];
                        }
                        // Every model from this parser gets Source "2", whereas
                        // MediaResourcesInfoJsonModel reads source from each element.
                        model.Source = "2";
                        return model;
                    };
                }
                // ToList runs the lambda for every element here. The new list replaces the one
                // cleared at the start of Init.
                this.models = (from token in json["data"]["list"].Select<JToken, MediaResourcesModel>(func) select token).ToList<MediaResourcesModel>();
                // The stored count comes from pageInfo.recordCount, not from the totalCount tested
                // above.
                this.counts = (int)json["data"]["pageInfo"]["recordCount"];
            }
        }

        /// <summary>
        /// Init calls Clear on whatever list this field holds. A list obtained from this getter, or
        /// passed to the setter, is therefore emptied by the next Init.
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

        /// <summary>
        /// Holds the raw "result" value from the response; Init does not check it.
        /// </summary>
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
