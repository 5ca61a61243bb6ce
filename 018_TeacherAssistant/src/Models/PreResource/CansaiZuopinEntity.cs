/*
 * Three data shapes for resource listings. CansaiZuopinEntity is a flat record of strings with no
 * JSON attributes, so serializers map it by property name. ClassicCourse and ClassifyRes derive
 * from NotifyBase: a course holds an array of ClassifyRes groups. Each group carries its
 * ClassicFile entries from JSON, plus a ClassicResFile list with no JSON key, a check flag and a
 * preview command.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.PreResource
{
     /// <summary>
     /// Every value, Size and UserType included, is kept as a string with no validation or
     /// conversion.
     /// </summary>
     public class CansaiZuopinEntity
    {
        //id
        public string ActivityId { get; set; }
        //userId
        public string UserId { get; set; }
        //类型
        public string Type { get; set; }
        //标题
        public string Title { get; set; }
        //简介
        public string Introduce { get; set; }
        //年级
        public string Grade { get; set; }
        //学段编号
        public string PeriodId { get; set; }
        //学段名称
        public string PeriodName { get; set; }
        //学科编号
        public string SubjectId { get; set; }
        //学科名称
        public string SubjectName { get; set; }
        //学科版本
        public string EditionId { get; set; }
        //学科版本名称
        public string EditionName { get; set; }
        //册别
        public string VolumeId { get; set; }
        //册别名称
        public string VolumeName { get; set; }
        //章节
        public string ChapterId { get; set; }
        //章节名称
        public string ChapterName { get; set; }
        //知识点
        public string KnowledgeId { get; set; }
        //知识点名称
        public string kKnowledgeName { get; set; }
        //图片路径
        public string ImageUrl { get; set; }
        //添加时间
        public string AddTime { get; set; }
        //资源id
        public string ResId { get; set; }
        //资源名称
        public string Name { get; set; }
        //资源后缀
        public string Ext { get; set; }
        //资源大小
        public string Size { get; set; }
        //上传资源的用户类型1老师2家长3学生
        public string UserType { get; set; }
    }

    /// <summary>
    /// 经典课程（课件）实体
    /// </summary>
    public class ClassicCourse : NotifyBase
    {
        //课程包标识
        [JsonProperty("packageId")]
        public string Id { get; set; }

        //章节Id
        [JsonProperty("chapterId")]
        public string ChapterId { get; set; }

        //章节名称
        [JsonProperty("chapterName")]
        public string ChapterName { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        /// <summary>
        /// The attribute sits on the private field, so Newtonsoft.Json writes quoteCount straight
        /// into it during deserialization and no change notification is raised; only later sets
        /// through QuoteCount notify.
        /// </summary>
        [JsonProperty("quoteCount")]
        private int? _quoteCount;

        /// <summary>
        /// 引用量
        /// </summary>
        public int? QuoteCount
        {
            get { return _quoteCount; }
            set
            {
                _quoteCount = value;
                // Raised by string name, so renaming the property without changing this literal
                // leaves bound views listening for a name that never fires.
                this.RaisePropertyChanged("QuoteCount");
            }
        }

        //讲师名称
        [JsonProperty("createName")]
        public string CreateName { get; set; }

        //上传时间
        [JsonProperty("createTime")]
        public string CreateTime { get; set; }

        //简介
        [JsonProperty("introduce")]
        public string Introduce { get; set; }

        /// <summary>
        /// Same pattern as _quoteCount: deserialization fills the array directly without
        /// notification, only assigning a new array through ClassifyList notifies, and changing an
        /// element in place does not.
        /// </summary>
        [JsonProperty("classifylist")]
        private ClassifyRes[] _ClassifyList;

        /// <summary>
        /// 分类资源列表
        /// </summary>
        public ClassifyRes[] ClassifyList
        {
            get { return _ClassifyList; }
            set
            {
                _ClassifyList = value;
                this.RaisePropertyChanged("ClassifyList");
            }
        }
    }

    /// <summary>
    /// 分类资源实体
    /// </summary>
    public class ClassifyRes : NotifyBase
    {
        private bool _isCheck;

        /// <summary>
        /// 预览命令
        /// </summary>
        [JsonIgnore]
        public ICommand PreviewCommand { get; set; }

        /// <summary>
        /// Raises IsCheck on every set, even when the new value equals the old one, because the
        /// setter does no comparison.
        /// </summary>
        public bool IsCheck
        {
            get { return _isCheck; }
            set
            {
                _isCheck = value;
                this.RaisePropertyChanged("IsCheck");
            }
        }

        /// <summary>
        /// 分类资源名称
        /// </summary>
        [JsonProperty("classifyName")]
        public string ClassifyName { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }
        /// <summary>
        /// 资源个数
        /// </summary>
        [JsonProperty("resCount")]
        public int ResCount { get; set; }
        /// <summary>
        /// 资源列表
        /// </summary>
        [JsonProperty("resList")]
        public ClassicFile[] ResList { get; set; }

        /// <summary>
        /// Replacing the whole list raises ClassicResFileList notification; adding to or removing
        /// from it does not, since List&lt;T&gt; raises no collection events.
        /// </summary>
        private List<TeacherAssistant.Modules.PreResource.InnerView.ClassicResFile> _classicResFileList;

        /// <summary>
        /// 资源列表
        /// </summary>
        public List<TeacherAssistant.Modules.PreResource.InnerView.ClassicResFile> ClassicResFileList
        {
            get { return _classicResFileList; }
            set
            {
                _classicResFileList = value;
                this.RaisePropertyChanged("ClassicResFileList");
            }
        }

        /// <summary>
        /// A plain auto-property, so setting ItemIndex after binding raises no notification.
        /// </summary>
        public int ItemIndex { get; set; }
    }
}
