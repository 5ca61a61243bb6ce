namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// 基础库类型
    /// </summary>
    public enum ResTypeEnum
    {
        /// <summary>
        /// 教学设计
        /// </summary>
        [Quanevel.Common.Utility.AttachDataAttribute("教案")]
        jl01,

        /// <summary>
        /// 导学案
        /// </summary>
        [Quanevel.Common.Utility.AttachDataAttribute("学案")]
        jl12,

        /// <summary>
        /// 课件
        /// </summary>
        [Quanevel.Common.Utility.AttachDataAttribute("课件")]
        jl02,

        /// <summary>
        /// 习题
        /// </summary>
        [Quanevel.Common.Utility.AttachDataAttribute("习题")]
        jl04,

        /// <summary>
        /// 素材
        /// </summary>
        [Quanevel.Common.Utility.AttachDataAttribute("素材")]
        jl06,

        /// <summary>
        /// 其他
        /// </summary>
        [Quanevel.Common.Utility.AttachDataAttribute("其他")]
        jl13
    }
}
