namespace TeacherAssistant.Models.PreResource
{
    /// <summary>
    /// 资源类型: a resource kind of the platform (or of the ResourceTypeName/ResourceTypeID settings).
    /// </summary>
    public class ResType
    {
        public string ResTypeId { get; set; }

        public string ResTypeName { get; set; }

        /// <summary>Ticked in the type dialog (UpdateResourceType).</summary>
        public bool IsChecked { get; set; }
    }
}
