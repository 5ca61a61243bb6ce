using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace TeacherAssistant.CoursewareEditor.DAL
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="Courseware")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Courseware : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new Courseware object.
        /// </summary>
        /// <param name="coursewareID">Initial value of the CoursewareID property.</param>
        public static Courseware CreateCourseware(global::System.Int64 coursewareID)
        {
            Courseware courseware = new Courseware();
            courseware.CoursewareID = coursewareID;
            return courseware;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 CoursewareID
        {
            get
            {
                return _CoursewareID;
            }
            set
            {
                if (_CoursewareID != value)
                {
                    OnCoursewareIDChanging(value);
                    ReportPropertyChanging("CoursewareID");
                    _CoursewareID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("CoursewareID");
                    OnCoursewareIDChanged();
                }
            }
        }
        private global::System.Int64 _CoursewareID;
        partial void OnCoursewareIDChanging(global::System.Int64 value);
        partial void OnCoursewareIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CoursewareGuid
        {
            get
            {
                return _CoursewareGuid;
            }
            set
            {
                OnCoursewareGuidChanging(value);
                ReportPropertyChanging("CoursewareGuid");
                _CoursewareGuid = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CoursewareGuid");
                OnCoursewareGuidChanged();
            }
        }
        private global::System.String _CoursewareGuid;
        partial void OnCoursewareGuidChanging(global::System.String value);
        partial void OnCoursewareGuidChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String UserAccount
        {
            get
            {
                return _UserAccount;
            }
            set
            {
                OnUserAccountChanging(value);
                ReportPropertyChanging("UserAccount");
                _UserAccount = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("UserAccount");
                OnUserAccountChanged();
            }
        }
        private global::System.String _UserAccount;
        partial void OnUserAccountChanging(global::System.String value);
        partial void OnUserAccountChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CoursewareName
        {
            get
            {
                return _CoursewareName;
            }
            set
            {
                OnCoursewareNameChanging(value);
                ReportPropertyChanging("CoursewareName");
                _CoursewareName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CoursewareName");
                OnCoursewareNameChanged();
            }
        }
        private global::System.String _CoursewareName;
        partial void OnCoursewareNameChanging(global::System.String value);
        partial void OnCoursewareNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String GradeTypeValue
        {
            get
            {
                return _GradeTypeValue;
            }
            set
            {
                OnGradeTypeValueChanging(value);
                ReportPropertyChanging("GradeTypeValue");
                _GradeTypeValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GradeTypeValue");
                OnGradeTypeValueChanged();
            }
        }
        private global::System.String _GradeTypeValue;
        partial void OnGradeTypeValueChanging(global::System.String value);
        partial void OnGradeTypeValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String VolumeTypeValue
        {
            get
            {
                return _VolumeTypeValue;
            }
            set
            {
                OnVolumeTypeValueChanging(value);
                ReportPropertyChanging("VolumeTypeValue");
                _VolumeTypeValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("VolumeTypeValue");
                OnVolumeTypeValueChanged();
            }
        }
        private global::System.String _VolumeTypeValue;
        partial void OnVolumeTypeValueChanging(global::System.String value);
        partial void OnVolumeTypeValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String SchoolStageTypeValue
        {
            get
            {
                return _SchoolStageTypeValue;
            }
            set
            {
                OnSchoolStageTypeValueChanging(value);
                ReportPropertyChanging("SchoolStageTypeValue");
                _SchoolStageTypeValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SchoolStageTypeValue");
                OnSchoolStageTypeValueChanged();
            }
        }
        private global::System.String _SchoolStageTypeValue;
        partial void OnSchoolStageTypeValueChanging(global::System.String value);
        partial void OnSchoolStageTypeValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String DifficultyNumbeTypeValue
        {
            get
            {
                return _DifficultyNumbeTypeValue;
            }
            set
            {
                OnDifficultyNumbeTypeValueChanging(value);
                ReportPropertyChanging("DifficultyNumbeTypeValue");
                _DifficultyNumbeTypeValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("DifficultyNumbeTypeValue");
                OnDifficultyNumbeTypeValueChanged();
            }
        }
        private global::System.String _DifficultyNumbeTypeValue;
        partial void OnDifficultyNumbeTypeValueChanging(global::System.String value);
        partial void OnDifficultyNumbeTypeValueChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Single> LearnTime
        {
            get
            {
                return _LearnTime;
            }
            set
            {
                OnLearnTimeChanging(value);
                ReportPropertyChanging("LearnTime");
                _LearnTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("LearnTime");
                OnLearnTimeChanged();
            }
        }
        private global::System.Nullable<global::System.Single> _LearnTime;
        partial void OnLearnTimeChanging(global::System.Nullable<global::System.Single> value);
        partial void OnLearnTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Size
        {
            get
            {
                return _Size;
            }
            set
            {
                OnSizeChanging(value);
                ReportPropertyChanging("Size");
                _Size = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Size");
                OnSizeChanged();
            }
        }
        private global::System.String _Size;
        partial void OnSizeChanging(global::System.String value);
        partial void OnSizeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                OnUpdateDateChanging(value);
                ReportPropertyChanging("UpdateDate");
                _UpdateDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UpdateDate");
                OnUpdateDateChanged();
            }
        }
        private global::System.Nullable<global::System.DateTime> _UpdateDate;
        partial void OnUpdateDateChanging(global::System.Nullable<global::System.DateTime> value);
        partial void OnUpdateDateChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> ViewNumber
        {
            get
            {
                return _ViewNumber;
            }
            set
            {
                OnViewNumberChanging(value);
                ReportPropertyChanging("ViewNumber");
                _ViewNumber = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ViewNumber");
                OnViewNumberChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _ViewNumber;
        partial void OnViewNumberChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnViewNumberChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> DownloadNumber
        {
            get
            {
                return _DownloadNumber;
            }
            set
            {
                OnDownloadNumberChanging(value);
                ReportPropertyChanging("DownloadNumber");
                _DownloadNumber = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DownloadNumber");
                OnDownloadNumberChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _DownloadNumber;
        partial void OnDownloadNumberChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnDownloadNumberChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CopyrightOwner
        {
            get
            {
                return _CopyrightOwner;
            }
            set
            {
                OnCopyrightOwnerChanging(value);
                ReportPropertyChanging("CopyrightOwner");
                _CopyrightOwner = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CopyrightOwner");
                OnCopyrightOwnerChanged();
            }
        }
        private global::System.String _CopyrightOwner;
        partial void OnCopyrightOwnerChanging(global::System.String value);
        partial void OnCopyrightOwnerChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String AuthorName
        {
            get
            {
                return _AuthorName;
            }
            set
            {
                OnAuthorNameChanging(value);
                ReportPropertyChanging("AuthorName");
                _AuthorName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("AuthorName");
                OnAuthorNameChanged();
            }
        }
        private global::System.String _AuthorName;
        partial void OnAuthorNameChanging(global::System.String value);
        partial void OnAuthorNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CoursewareDescribe
        {
            get
            {
                return _CoursewareDescribe;
            }
            set
            {
                OnCoursewareDescribeChanging(value);
                ReportPropertyChanging("CoursewareDescribe");
                _CoursewareDescribe = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CoursewareDescribe");
                OnCoursewareDescribeChanged();
            }
        }
        private global::System.String _CoursewareDescribe;
        partial void OnCoursewareDescribeChanging(global::System.String value);
        partial void OnCoursewareDescribeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ResourceURL
        {
            get
            {
                return _ResourceURL;
            }
            set
            {
                OnResourceURLChanging(value);
                ReportPropertyChanging("ResourceURL");
                _ResourceURL = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ResourceURL");
                OnResourceURLChanged();
            }
        }
        private global::System.String _ResourceURL;
        partial void OnResourceURLChanging(global::System.String value);
        partial void OnResourceURLChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PublishAddress
        {
            get
            {
                return _PublishAddress;
            }
            set
            {
                OnPublishAddressChanging(value);
                ReportPropertyChanging("PublishAddress");
                _PublishAddress = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PublishAddress");
                OnPublishAddressChanged();
            }
        }
        private global::System.String _PublishAddress;
        partial void OnPublishAddressChanging(global::System.String value);
        partial void OnPublishAddressChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String DisplayUrl
        {
            get
            {
                return _DisplayUrl;
            }
            set
            {
                OnDisplayUrlChanging(value);
                ReportPropertyChanging("DisplayUrl");
                _DisplayUrl = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("DisplayUrl");
                OnDisplayUrlChanged();
            }
        }
        private global::System.String _DisplayUrl;
        partial void OnDisplayUrlChanging(global::System.String value);
        partial void OnDisplayUrlChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Int32> DisplayNumber
        {
            get
            {
                return _DisplayNumber;
            }
            set
            {
                OnDisplayNumberChanging(value);
                ReportPropertyChanging("DisplayNumber");
                _DisplayNumber = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DisplayNumber");
                OnDisplayNumberChanged();
            }
        }
        private global::System.Nullable<global::System.Int32> _DisplayNumber;
        partial void OnDisplayNumberChanging(global::System.Nullable<global::System.Int32> value);
        partial void OnDisplayNumberChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String DownloadUrl
        {
            get
            {
                return _DownloadUrl;
            }
            set
            {
                OnDownloadUrlChanging(value);
                ReportPropertyChanging("DownloadUrl");
                _DownloadUrl = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("DownloadUrl");
                OnDownloadUrlChanged();
            }
        }
        private global::System.String _DownloadUrl;
        partial void OnDownloadUrlChanging(global::System.String value);
        partial void OnDownloadUrlChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CompleteChapterName
        {
            get
            {
                return _CompleteChapterName;
            }
            set
            {
                OnCompleteChapterNameChanging(value);
                ReportPropertyChanging("CompleteChapterName");
                _CompleteChapterName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CompleteChapterName");
                OnCompleteChapterNameChanged();
            }
        }
        private global::System.String _CompleteChapterName;
        partial void OnCompleteChapterNameChanging(global::System.String value);
        partial void OnCompleteChapterNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Teachtarget
        {
            get
            {
                return _Teachtarget;
            }
            set
            {
                OnTeachtargetChanging(value);
                ReportPropertyChanging("Teachtarget");
                _Teachtarget = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Teachtarget");
                OnTeachtargetChanged();
            }
        }
        private global::System.String _Teachtarget;
        partial void OnTeachtargetChanging(global::System.String value);
        partial void OnTeachtargetChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String StorageUrl
        {
            get
            {
                return _StorageUrl;
            }
            set
            {
                OnStorageUrlChanging(value);
                ReportPropertyChanging("StorageUrl");
                _StorageUrl = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("StorageUrl");
                OnStorageUrlChanged();
            }
        }
        private global::System.String _StorageUrl;
        partial void OnStorageUrlChanging(global::System.String value);
        partial void OnStorageUrlChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String FirstPageUrl
        {
            get
            {
                return _FirstPageUrl;
            }
            set
            {
                OnFirstPageUrlChanging(value);
                ReportPropertyChanging("FirstPageUrl");
                _FirstPageUrl = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("FirstPageUrl");
                OnFirstPageUrlChanged();
            }
        }
        private global::System.String _FirstPageUrl;
        partial void OnFirstPageUrlChanging(global::System.String value);
        partial void OnFirstPageUrlChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Chapterid
        {
            get
            {
                return _Chapterid;
            }
            set
            {
                OnChapteridChanging(value);
                ReportPropertyChanging("Chapterid");
                _Chapterid = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Chapterid");
                OnChapteridChanged();
            }
        }
        private global::System.String _Chapterid;
        partial void OnChapteridChanging(global::System.String value);
        partial void OnChapteridChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String LocalLessonName
        {
            get
            {
                return _LocalLessonName;
            }
            set
            {
                OnLocalLessonNameChanging(value);
                ReportPropertyChanging("LocalLessonName");
                _LocalLessonName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LocalLessonName");
                OnLocalLessonNameChanged();
            }
        }
        private global::System.String _LocalLessonName;
        partial void OnLocalLessonNameChanging(global::System.String value);
        partial void OnLocalLessonNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
    	[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String LocalCoursewareURL
        {
            get
            {
                return _LocalCoursewareURL;
            }
            set
            {
                OnLocalCoursewareURLChanging(value);
                ReportPropertyChanging("LocalCoursewareURL");
                _LocalCoursewareURL = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("LocalCoursewareURL");
                OnLocalCoursewareURLChanged();
            }
        }
        private global::System.String _LocalCoursewareURL;
        partial void OnLocalCoursewareURLChanging(global::System.String value);
        partial void OnLocalCoursewareURLChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ThumbUrl
        {
            get
            {
                return _ThumbUrl;
            }
            set
            {
                OnThumbUrlChanging(value);
                ReportPropertyChanging("ThumbUrl");
                _ThumbUrl = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ThumbUrl");
                OnThumbUrlChanged();
            }
        }
        private global::System.String _ThumbUrl;
        partial void OnThumbUrlChanging(global::System.String value);
        partial void OnThumbUrlChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String SubjectID
        {
            get
            {
                return _SubjectID;
            }
            set
            {
                OnSubjectIDChanging(value);
                ReportPropertyChanging("SubjectID");
                _SubjectID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("SubjectID");
                OnSubjectIDChanged();
            }
        }
        private global::System.String _SubjectID;
        partial void OnSubjectIDChanging(global::System.String value);
        partial void OnSubjectIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CoursewareType
        {
            get
            {
                return _CoursewareType;
            }
            set
            {
                OnCoursewareTypeChanging(value);
                ReportPropertyChanging("CoursewareType");
                _CoursewareType = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CoursewareType");
                OnCoursewareTypeChanged();
            }
        }
        private global::System.String _CoursewareType;
        partial void OnCoursewareTypeChanging(global::System.String value);
        partial void OnCoursewareTypeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String GuidFromServer
        {
            get
            {
                return _GuidFromServer;
            }
            set
            {
                OnGuidFromServerChanging(value);
                ReportPropertyChanging("GuidFromServer");
                _GuidFromServer = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GuidFromServer");
                OnGuidFromServerChanged();
            }
        }
        private global::System.String _GuidFromServer;
        partial void OnGuidFromServerChanging(global::System.String value);
        partial void OnGuidFromServerChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PersonID
        {
            get
            {
                return _PersonID;
            }
            set
            {
                OnPersonIDChanging(value);
                ReportPropertyChanging("PersonID");
                _PersonID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PersonID");
                OnPersonIDChanged();
            }
        }
        private global::System.String _PersonID;
        partial void OnPersonIDChanging(global::System.String value);
        partial void OnPersonIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.Nullable<global::System.Boolean> IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                OnIsNewChanging(value);
                ReportPropertyChanging("IsNew");
                _IsNew = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsNew");
                OnIsNewChanged();
            }
        }
        private global::System.Nullable<global::System.Boolean> _IsNew;
        partial void OnIsNewChanging(global::System.Nullable<global::System.Boolean> value);
        partial void OnIsNewChanged();



        #endregion

    
    }

    #endregion

    
}
