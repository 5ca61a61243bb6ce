using Quanevel.Common.Business.ViewModel;
using System;
using System.Collections.Generic;

namespace Quanevel.Common.ToolCenter.Models
{
    /// <summary>
    /// 工具信息
    /// </summary>
    public class ToolInfo : NotifyBase
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// 介绍
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("description")]
        public string Description { get; set; }

        /// <summary>
        /// 图标路径
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("iconPath")]
        public string IconPath { get; set; }
        /// <summary>
        /// 文件相对路径
        /// //wpf/、ios/、winxp/，
        /// 后面基本不会用到
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("filePath")]
        public string FilePath { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("fileSize")]
        public long FileSize { get; set; }
        /// <summary>
        /// 原始文件名
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("originName")]
        public string OriginName { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("creator")]
        public string Creator { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("createTime")]
        public string CreateTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("updateTime")]
        public string UpdateTime { get; set; }
        /// <summary>
        /// 工具版本号
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("toolVersionCode")]
        public string Version { get; set; }
        /// <summary>
        /// 类型：工具：1.0.0.1
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("toolType")]
        public string Type { get; set; }
        /// <summary>
        /// 来源：1：系统内置；2：后台录入
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("source")]
        public string Source { get; set; }
        /// <summary>
        /// 介绍链接地址
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("introUrl")]
        public string Url { get; set; }
        /// <summary>
        /// 工具类型id
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("typeId")]
        public string GroupID { get; set; }
        /// <summary>
        /// 工具类型名称
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("typeName")]
        public string GroupName { get; set; }
        /// <summary>
        /// 类型图标
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("typeIconPath")]
        public string GroupIcon { get; set; }
        /// <summary>
        /// 工具代码
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("toolCode")]
        public string Code { get; set; }
        /// <summary>
        /// 图片列表
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("previewImg")]
        public List<ToolImageInfo> Imagelist { get; set; }
        /// <summary>
        /// 介绍
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("toolIntro")]
        public String Introduction { get; set; }
        /// <summary>
        /// 工具配置信息
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("toolConfig")]
        public string ToolConfig { get; set; }
    }

}
