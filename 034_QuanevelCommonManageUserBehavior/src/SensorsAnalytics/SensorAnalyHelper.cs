/*
 * Turns a user-behaviour model into a named event plus a property map and passes both to
 * SensorsAnalytics.Instance.Track. A set of static lookups maps short codes to Chinese display
 * names, each with a fallback label. The codes cover source columns, class ids, file extensions,
 * question and homework types, and interactive resource kinds. The two upload overloads build the
 * property map differently. One reflects over every non-null public field of the model. The other
 * assembles a fixed set of resource keys and merges in extra caller properties. Both then force an
 * object_id to be present before tracking, and both log any exception rather than rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Quanevel.Common.Utility.Logger;
using System.Reflection;
using Quanevel.Common.Utility;

namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics
{
    /// <summary>
    /// 数据分析帮助类
    /// </summary>
    public class SensorAnalyHelper
    {

        /// <summary>
        /// 根据srcStr查询资源来源的栏目名称
        /// </summary>
        /// <param name="srcStr"></param>
        /// <returns></returns>
        public static string GetSourceName(string srcStr)
        {
            // A null srcStr skips the switch and gets the same 其他资源 fallback as any unknown code;
            // matching is case-sensitive, so "myres" also falls back.
            if (srcStr != null)
            {
                switch (srcStr)
                {
                    case "MyRes":
                        return "我的资源";
                    case "ShareRes":
                        return "共享资源";
                    case "ClassicRes":
                        return "经典资源";
                    case "SchoolRes":
                        return "校本资源";
                    case "EduRes":
                        return "教育网资源";
                }
            }
            return "其他资源";
        }
        /// <summary>
        /// 根据classId获取资源类型名称
        /// </summary>
        /// <param name="classId"></param>
        /// <returns></returns>
        public static string GetClassIdName(string classId)
        {
            // classId must be non-null because it is lower-cased before matching; lowering makes
            // "JL01" and "jl01" both give 教案, and any unlisted code gives 全部.
            switch (classId.ToLower())
            {
                case "jl01":
                    return "教案";
                case "jl23":
                    return "学案";
                case "jl25":
                    return "微课";
                case "jl02":
                    return "课件";
                case "jl04":
                    return "习题";
                case "jl06":
                    return "素材";
                case "jl13":
                    return "拓展";
            }
            return "全部";
        }

        /// <summary>
        /// 资源格式
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GetResFormatName(string format)
        {
            // Expects a non-null bare extension without the dot; lowering makes "PDF" map to 文档,
            // while ".pdf" or "mkv" fall through to 其他.
            switch (format.ToLower())
            {
                case "tir":
                    return "互动";
                case "docx":
                case "doc":
                case "txt":
                case "ppt":
                case "pptx":
                case "xlsx":
                case "xls":
                case "pdf":
                    return "文档";
                case "jpg":
                case "bmp":
                case "jpeg":
                case "svg":
                case "tif":
                case "png":
                case "ico":
                case "img":
                    return "图片";
                case "mp3":
                case "wav":
                case "wma":
                case "flac":
                case "m4a":
                case "oga":
                case "ape":
                case "ogg":
                case "aac":
                    return "音频";
                case "mp4":
                case "avi":
                case "mpg":
                case "mpeg":
                case "rmvb":
                case "rm":
                case "mov":
                    return "视频";
                // gif, swf and flv are grouped as animation rather than as image or video.
                case "gif":
                case "swf":
                case "flv":
                    return "动画";
            }
            return "其他";


        }

        /// <summary>
        /// 根据题目类型id获取问题类型名
        /// </summary>
        /// <param name="questypeId"></param>
        /// <returns></returns>
        public static string GetQuestionTypeFromQuesId(string questypeId)
        {
            // Any null or unknown id yields 单选题, the same label as t0, so the result cannot tell a
            // single-choice id from an unrecognised one.
            if (questypeId != null)
            {
                switch (questypeId)
                {
                    case "t0":
                        return "单选题";
                    case "t1":
                        return "多选题";
                    case "t2":
                        return "填空题";
                    case "t3":
                        return "解答题";
                    case "t4":
                        return "判断题";
                }
            }
            return "单选题";
        }

        /// <summary>
        /// 根据题目类型id获取问题类型名
        /// </summary>
        /// <param name="questionType"></param>
        /// <returns></returns>
        public static string GetQuestionTypeName(int questionType)
        {
            // This numeric scale orders types differently from the t-codes above: judgement is 2
            // here but t4 there, and 4 is 主观题 rather than 解答题; values outside 0–5 give 其他.
            switch (questionType)
            {
                case 0:
                    return "单选题";
                case 1:
                    return "多选题";
                case 2:
                    return "判断题";
                case 3:
                    return "填空题";
                case 4:
                    return "主观题";
                case 5:
                    return "区域填空题";
            }
            return "其他";
        }

        /// <summary>
        /// 根据contentType获取作业类型名
        /// </summary>
        /// <param name="typeStr"></param>
        /// <returns></returns>
        public static string GetWorkTypeName(string typeStr)
        {
            // Plain "t" means mixed content; codes are case-sensitive, and null or unknown input
            // gives 其他.
            if (typeStr != null)
            {
                switch (typeStr)
                {
                    case "t":
                        return "混合";
                    case "t1":
                        return "图片";
                    case "t2":
                        return "音频";
                    case "t3":
                        return "视频";
                    case "t4":
                        return "通知";
                }
            }
            return "其他";
        }
        /// <summary>
        /// 根据contentType获取学案导学的类型名
        /// </summary>
        /// <param name="typeStr"></param>
        /// <returns></returns>
        public static string GetGunidanceType(string typeStr)
        {
            // Codes are digit strings, not ints; anything other than "5", "6" or "7", including
            // null, counts as 常规导学.
            if (typeStr != null)
            {
                switch (typeStr)
                {
                    case "5":
                        return "习题导学";
                    case "7":
                        return "智能检测导学";
                    case "6":
                        return "微课导学";
                }
            }
            return "常规导学";
        }

        /// <summary>
        /// 根据interactResType获取互动资源题型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetInteractResTypeName(string key)
        {
            if (key != null)
            {
                switch (key)
                {
                    case "tableClassify":
                        return "表格分类";
                    case "numCompare":
                        return "比大小";
                    case "conjuncToPoem":
                        return "连字成诗";
                    case "verticalAdd":
                        return "竖式加减";
                    case "fractionAdd":
                        return "分数加减";
                    case "classification":
                    // Both classification keys share one label, so the returned name does not
                    // distinguish them.
                    case "multiClassification":
                        return "分类题";
                    case "axisTitle":
                        return "数轴";
                    case "singleChoice":
                        return "单选题";
                    case "multiChoice":
                        return "多选题";
                    case "judgement":
                        return "判断题";
                    case "multiJudgement":
                        return "多选判断题";
                    case "lineItem":
                        return "连线题";
                    case "sortQuestion":
                        return "排序题";
                    case "objFillTest":
                        return "客观填空";
                    case "clozeTest":
                        return "完型填空";
                    case "selFillTest":
                        return "选词填空";
                    case "makeSentence":
                        return "连词成句";
                    case "subjective":
                        return "主观题";
                    case "rubiksCube":
                        return "魔方盒";
                    case "linkGame":
                        return "连连看";
                    case "guessWords":
                        return "猜词";
                    case "jigsaw":
                        return "拼图";
                    case "punctuation":
                        return "标点题";
                    case "tagQuestion":
                        return "标签题";

                }
            }
            return "其他";
        }

        /// <summary>
        /// 确定在数据字典中包含object_id属性
        /// </summary>
        /// <param name="dict"></param>
        private static void EnsureObjectIdNotNull(Dictionary<string, object> dict)
        {
            // Scans every entry instead of calling ContainsKey; the outcome is the same, a flag
            // set when the key object_id is present.
            bool hasObjectId = false;
            foreach (var item in dict)
            {
                if (item.Key == "object_id")
                {
                    hasObjectId = true;
                }
            }
            // Three cases: a missing key is added, e.g. {a:1} becomes {a:1, object_id:tempId}; a
            // key present with null is overwritten with tempId; a key with any non-null value is
            // left alone.
            if (!hasObjectId)
            {
                dict.Add("object_id", "tempId");
            }
            else
            {
                if (dict["object_id"] == null)
                {
                    dict["object_id"] = "tempId";
                }
            }
        }

        /// <summary>
        /// 上传数据至神策平台
        /// </summary>
        /// <param name="sensorModel"></param>
        public static void SensorAnalysizeDataUpload(SensorAnalyModel sensorModel)
        {
            try
            {
                // The event name sent is the enum member's name, e.g. SearchResource; eventEnum
                // itself is kept out of the properties.
                string policyName = sensorModel.eventEnum.ToString();
                // resFormat is overwritten on the caller's model, so afterwards it holds the
                // category name. For example, "docx" becomes 文档, and uploading the same model
                // again would map 文档 to 其他.
                if (!string.IsNullOrEmpty(sensorModel.resFormat))
                {
                    sensorModel.resFormat = GetResFormatName(sensorModel.resFormat);
                }
                // Every non-null public field becomes a property under its own field name, so null
                // fields are simply absent from the event.
                Dictionary<string, object> properties = GetNameAndValueFromSensorModel(sensorModel);
                // Runs after reflection so object_id is present even when the model's field was
                // null.
                EnsureObjectIdNotNull(properties);
                // 设置事件的自定义属性
                SensorsAnalytics.Instance.Track(policyName, properties);
            }
            catch (Exception ex)
            {
                // Any exception, including a null sensorModel or a failure inside Track, is logged
                // and not rethrown, so callers get no signal that the event was lost.
                Log.Error(ex);
            }
        }
        /// <summary>
        /// 上传数据至神策平台
        /// </summary>
        /// <param name="sensorModel"></param>
        /// <param name="properties"></param>
        public static void SensorAnalysizeDataUpload(SensorAnalyModel sensorModel, Dictionary<string, object> properties)
        {
            try
            {
                // Unlike the reflective overload, only the keys added below come from the model;
                // fields such as subjectId reach the event only through the properties argument.
                Dictionary<string, object> reproperties = new Dictionary<string, object>();
                // object_type is fixed to resource regardless of the model's own object_type
                // field, and because it is added first, a caller-supplied object_type is ignored.
                reproperties.Add("object_type", "resource");
                // Each optional key is added only when its model field is non-null; chapterId is
                // sent under the name resChapter.
                if (sensorModel.resCategory != null)
                {
                    reproperties.Add("resCategory", sensorModel.resCategory);
                }
                if (sensorModel.resFormat != null)
                {
                    // The format is converted here without changing the model, unlike in the other
                    // overload.
                    reproperties.Add("resFormat", GetResFormatName(sensorModel.resFormat));
                }
                if (sensorModel.chapterId != null)
                {
                    reproperties.Add("resChapter", sensorModel.chapterId);
                }
                if (sensorModel.sourceColumn != null)
                {
                    reproperties.Add("sourceColumn", sensorModel.sourceColumn);
                }
                if (sensorModel.interactResType != null)
                {
                    reproperties.Add("interactResType", sensorModel.interactResType);
                }
                // object_id defaults to the download URL; only the three events listed next use
                // the model's object_id instead.
                object resId = sensorModel.resDownloadUrl;
                if (sensorModel.eventEnum == SensorAnalyEventEnum.AddResourceToHomework || sensorModel.eventEnum == SensorAnalyEventEnum.SyncResourceToPreLesson || sensorModel.eventEnum==SensorAnalyEventEnum.SearchResource)
                {
                    resId = sensorModel.object_id;
                }
                reproperties.Add("object_id", resId);
                // context_parent is added for these two events even when it is null, in which case
                // a null value is stored under the key.
                if (sensorModel.eventEnum == SensorAnalyEventEnum.AddResourceToGuidance || sensorModel.eventEnum == SensorAnalyEventEnum.AddResourceToHomework)
                {
                    reproperties.Add("context_parent", sensorModel.context_parent);
                }
                // Merged last and only for keys not yet present, so model-derived values win; e.g.
                // a caller's resFormat of "mp4" is dropped when the model already set resFormat.
                if (properties != null)
                {
                    foreach (var item in properties)
                    {
                        if (!reproperties.ContainsKey(item.Key))
                        {
                            reproperties.Add(item.Key, item.Value);
                        }
                    }
                }

                // object_id always exists by this point, so this only replaces a null value; e.g.
                // a null resDownloadUrl for an unlisted event becomes tempId.
                EnsureObjectIdNotNull(reproperties);
                // 设置事件的自定义属性
                SensorsAnalytics.Instance.Track(sensorModel.eventEnum.ToString(), reproperties);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, the same as in the reflective overload.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// 反射获取对象上的字段，及字段的值
        /// </summary>
        /// <param name="sensorModel"></param>
        /// <returns></returns>
        private static Dictionary<string, object> GetNameAndValueFromSensorModel(SensorAnalyModel sensorModel)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            try
            {
                // GetFields returns public fields, which on this model are all its data members.
                // GetValue runs twice per field, once in the filter and once for the stored value.
                // eventEnum is excluded by name because it becomes the event name instead.
                result = sensorModel.GetType().GetFields()
                    .Where(field => field.GetValue(sensorModel) != null && field.Name != "eventEnum")
                    .ToDictionary(field => field.Name, field => field.GetValue(sensorModel));
            }
            catch (Exception ex)
            {
                // If the query throws, the empty dictionary created above is returned, so the
                // upload still tracks the event, with only object_id set to tempId.
                Log.Error(ex);
            }
            return result;
        }
    }
}
