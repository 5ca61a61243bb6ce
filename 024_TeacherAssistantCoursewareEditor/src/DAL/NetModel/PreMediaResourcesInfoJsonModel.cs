/*
 * Maps a JSON reply to a single PreviewMediaResourcesModel taken from its data object. Init clears
 * the list first, so after a successful call MediaResourcesModels holds one entry. Several keys
 * feed more than one property: title fills the name, file name and title; downUrl fills both the
 * save path and DownUrl; createTime fills both update and create times; classfiitonId also fills
 * Resource_type.
 */
using System;
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class PreMediaResourcesInfoJsonModel : ModelBase
    {
        public PreMediaResourcesInfoJsonModel()
        {
            NameSpace = "coursecenter_api/cloud/cloudDetail";
        }

       

        private List<PreviewMediaResourcesModel> models = new List<PreviewMediaResourcesModel>();



        public List<PreviewMediaResourcesModel> MediaResourcesModels
        {
            get { return models; }
            set { models = value; }
        }

        public override void Init(string result)
        {
            // The list is cleared before parsing, so a parse error leaves it empty rather than
            // holding the previous entry.
            models.Clear();
            JObject jsonObj = JObject.Parse(result);
            // A missing data object throws here. The int, long and double casts throw when their
            // key is missing or null, and fileExt must be present because ToLower runs on it,
            // while string casts just give null. File_length becomes 0 when fileLength is null or
            // empty; otherwise it is cast to long.
            PreviewMediaResourcesModel model = new PreviewMediaResourcesModel
            {
                Course_ware_describe = (string)jsonObj["data"]["intro"],
                Course_ware_author = (string)jsonObj["data"]["creatorName"],
                Course_ware_id = (string)jsonObj["data"]["resId"],
                CourseId = (string)jsonObj["data"]["courseId"],
                Course_ware_name = (string)jsonObj["data"]["title"],
                File_flmoat = ((string)jsonObj["data"]["fileExt"]).ToLower(),
                File_name = (string)jsonObj["data"]["title"],
                File_size = (string)jsonObj["data"]["fileSize"],
                H5Data = (string)jsonObj["data"]["h5Data"],
                File_length = string.IsNullOrEmpty((string)jsonObj["data"]["fileLength"]) ? 0 : (long)jsonObj["data"]["fileLength"],
                Fid = (string)jsonObj["data"]["fid"],
                Update_time = (string)jsonObj["data"]["createTime"],
                File_save_path = (string)jsonObj["data"]["downUrl"],
                File_Path = (string)jsonObj["data"]["previewUrl"],
                ClassfiitonId = (string)jsonObj["data"]["classfiitonId"],
                CollectedCount = (int)jsonObj["data"]["collectedCount"],
                CreatorId = (string)jsonObj["data"]["creatorId"],
                DownCount = (int)jsonObj["data"]["downCount"],
                DownUrl = (string)jsonObj["data"]["downUrl"],
                CreateTime = (string)jsonObj["data"]["createTime"],
                ModifyTime = (string)jsonObj["data"]["modifyTime"],
                Score = (double)jsonObj["data"]["score"],
                Source = (string)jsonObj["data"]["source"],
                ThumbnailUrl = (string)jsonObj["data"]["thumbnailUrl"],
                Title = (string)jsonObj["data"]["title"],
                ViewCount = (int)jsonObj["data"]["viewCount"],
                Resource_type=(string)jsonObj["data"]["classfiitonId"]
            };
            // This single add is the only entry the list gets per call.
            models.Add(model);


        }
    }
}
