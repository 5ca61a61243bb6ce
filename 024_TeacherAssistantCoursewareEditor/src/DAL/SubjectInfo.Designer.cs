namespace TeacherAssistant.CoursewareEditor.DAL
{
    #region 对象
    
    /// <summary>
    /// 没有元数据文档可用。
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="SubjectInfo")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class SubjectInfo : global::System.Data.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// 创建新的 SubjectInfo 对象。
        /// </summary>
        /// <param name="subjectId">SubjectId 属性的初始值。</param>
        /// <param name="subjectName">SubjectName 属性的初始值。</param>
        public static SubjectInfo CreateSubjectInfo(global::System.String subjectId, global::System.String subjectName)
        {
            SubjectInfo subjectInfo = new SubjectInfo();
            subjectInfo.SubjectId = subjectId;
            subjectInfo.SubjectName = subjectName;
            return subjectInfo;
        }
        #region 基元属性
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public global::System.String SubjectList
        {
            get
            {
                return _SubjectList;
            }
            set
            {
                this.OnSubjectListChanging(value);
                this.ReportPropertyChanging("SubjectList");
                _SubjectList = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SubjectList");
                this.OnSubjectListChanged();
            }
        }
        private global::System.String _SubjectList;
        partial void OnSubjectListChanging(global::System.String value);
        partial void OnSubjectListChanged();
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.String SubjectId
        {
            get
            {
                return _SubjectId;
            }
            set
            {
                if (_SubjectId != value)
                {
                    this.OnSubjectIdChanging(value);
                    this.ReportPropertyChanging("SubjectId");
                    _SubjectId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("SubjectId");
                    this.OnSubjectIdChanged();
                }
            }
        }
        private global::System.String _SubjectId;
        partial void OnSubjectIdChanging(global::System.String value);
        partial void OnSubjectIdChanged();
    
        /// <summary>
        /// 没有元数据文档可用。
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.String SubjectName
        {
            get
            {
                return _SubjectName;
            }
            set
            {
                this.OnSubjectNameChanging(value);
                this.ReportPropertyChanging("SubjectName");
                _SubjectName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("SubjectName");
                this.OnSubjectNameChanged();
            }
        }
        private global::System.String _SubjectName;
        partial void OnSubjectNameChanging(global::System.String value);
        partial void OnSubjectNameChanged();
        #endregion
    
    }
    #endregion
    
}
