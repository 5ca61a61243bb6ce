namespace TeacherAssistant.CoursewareEditor.DAL
{
    using System;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="Area")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Area : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new Area object.
        /// </summary>
        /// <param name="pKID">Initial value of the PKID property.</param>
        public static Area CreateArea(global::System.Int64 pKID)
        {
            Area area = new Area();
            area.PKID = pKID;
            return area;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 PKID
        {
            get
            {
                return _PKID;
            }
            set
            {
                if (_PKID != value)
                {
                    OnPKIDChanging(value);
                    ReportPropertyChanging("PKID");
                    _PKID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("PKID");
                    OnPKIDChanged();
                }
            }
        }
        private global::System.Int64 _PKID;
        partial void OnPKIDChanging(global::System.Int64 value);
        partial void OnPKIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ID
        {
            get
            {
                return _ID;
            }
            set
            {
                OnIDChanging(value);
                ReportPropertyChanging("ID");
                _ID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ID");
                OnIDChanged();
            }
        }
        private global::System.String _ID;
        partial void OnIDChanging(global::System.String value);
        partial void OnIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String NAME
        {
            get
            {
                return _NAME;
            }
            set
            {
                OnNAMEChanging(value);
                ReportPropertyChanging("NAME");
                _NAME = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("NAME");
                OnNAMEChanged();
            }
        }
        private global::System.String _NAME;
        partial void OnNAMEChanging(global::System.String value);
        partial void OnNAMEChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String PRIVINCEID
        {
            get
            {
                return _PRIVINCEID;
            }
            set
            {
                OnPRIVINCEIDChanging(value);
                ReportPropertyChanging("PRIVINCEID");
                _PRIVINCEID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("PRIVINCEID");
                OnPRIVINCEIDChanged();
            }
        }
        private global::System.String _PRIVINCEID;
        partial void OnPRIVINCEIDChanging(global::System.String value);
        partial void OnPRIVINCEIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CITYID
        {
            get
            {
                return _CITYID;
            }
            set
            {
                OnCITYIDChanging(value);
                ReportPropertyChanging("CITYID");
                _CITYID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CITYID");
                OnCITYIDChanged();
            }
        }
        private global::System.String _CITYID;
        partial void OnCITYIDChanging(global::System.String value);
        partial void OnCITYIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CODE
        {
            get
            {
                return _CODE;
            }
            set
            {
                OnCODEChanging(value);
                ReportPropertyChanging("CODE");
                _CODE = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CODE");
                OnCODEChanged();
            }
        }
        private global::System.String _CODE;
        partial void OnCODEChanging(global::System.String value);
        partial void OnCODEChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String NEXTCOUNT
        {
            get
            {
                return _NEXTCOUNT;
            }
            set
            {
                OnNEXTCOUNTChanging(value);
                ReportPropertyChanging("NEXTCOUNT");
                _NEXTCOUNT = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("NEXTCOUNT");
                OnNEXTCOUNTChanged();
            }
        }
        private global::System.String _NEXTCOUNT;
        partial void OnNEXTCOUNTChanging(global::System.String value);
        partial void OnNEXTCOUNTChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String UD1
        {
            get
            {
                return _UD1;
            }
            set
            {
                OnUD1Changing(value);
                ReportPropertyChanging("UD1");
                _UD1 = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("UD1");
                OnUD1Changed();
            }
        }
        private global::System.String _UD1;
        partial void OnUD1Changing(global::System.String value);
        partial void OnUD1Changed();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String UD2
        {
            get
            {
                return _UD2;
            }
            set
            {
                OnUD2Changing(value);
                ReportPropertyChanging("UD2");
                _UD2 = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("UD2");
                OnUD2Changed();
            }
        }
        private global::System.String _UD2;
        partial void OnUD2Changing(global::System.String value);
        partial void OnUD2Changed();
        #endregion
    
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="BookShelf")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class BookShelf : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new BookShelf object.
        /// </summary>
        /// <param name="rowIdPK">Initial value of the RowIdPK property.</param>
        /// <param name="courseWareId">Initial value of the CourseWareId property.</param>
        /// <param name="gradeId">Initial value of the GradeId property.</param>
        /// <param name="versionId">Initial value of the VersionId property.</param>
        /// <param name="subjectid">Initial value of the Subjectid property.</param>
        /// <param name="courseWarePath">Initial value of the CourseWarePath property.</param>
        public static BookShelf CreateBookShelf(global::System.Int64 rowIdPK, global::System.String courseWareId, global::System.Int32 gradeId, global::System.Int32 versionId, global::System.String subjectid, global::System.String courseWarePath)
        {
            BookShelf bookShelf = new BookShelf();
            bookShelf.RowIdPK = rowIdPK;
            bookShelf.CourseWareId = courseWareId;
            bookShelf.GradeId = gradeId;
            bookShelf.VersionId = versionId;
            bookShelf.Subjectid = subjectid;
            bookShelf.CourseWarePath = courseWarePath;
            return bookShelf;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RowIdPK
        {
            get
            {
                return _RowIdPK;
            }
            set
            {
                if (_RowIdPK != value)
                {
                    OnRowIdPKChanging(value);
                    ReportPropertyChanging("RowIdPK");
                    _RowIdPK = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("RowIdPK");
                    OnRowIdPKChanged();
                }
            }
        }
        private global::System.Int64 _RowIdPK;
        partial void OnRowIdPKChanging(global::System.Int64 value);
        partial void OnRowIdPKChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CourseWareName
        {
            get
            {
                return _CourseWareName;
            }
            set
            {
                OnCourseWareNameChanging(value);
                ReportPropertyChanging("CourseWareName");
                _CourseWareName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CourseWareName");
                OnCourseWareNameChanged();
            }
        }
        private global::System.String _CourseWareName;
        partial void OnCourseWareNameChanging(global::System.String value);
        partial void OnCourseWareNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String VersionName
        {
            get
            {
                return _VersionName;
            }
            set
            {
                OnVersionNameChanging(value);
                ReportPropertyChanging("VersionName");
                _VersionName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("VersionName");
                OnVersionNameChanged();
            }
        }
        private global::System.String _VersionName;
        partial void OnVersionNameChanging(global::System.String value);
        partial void OnVersionNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String GradeName
        {
            get
            {
                return _GradeName;
            }
            set
            {
                OnGradeNameChanging(value);
                ReportPropertyChanging("GradeName");
                _GradeName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("GradeName");
                OnGradeNameChanged();
            }
        }
        private global::System.String _GradeName;
        partial void OnGradeNameChanging(global::System.String value);
        partial void OnGradeNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int64> FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {
                OnFileSizeChanging(value);
                ReportPropertyChanging("FileSize");
                _FileSize = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("FileSize");
                OnFileSizeChanged();
            }
        }
        private Nullable<global::System.Int64> _FileSize;
        partial void OnFileSizeChanging(Nullable<global::System.Int64> value);
        partial void OnFileSizeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> UpdateTime
        {
            get
            {
                return _UpdateTime;
            }
            set
            {
                OnUpdateTimeChanging(value);
                ReportPropertyChanging("UpdateTime");
                _UpdateTime = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UpdateTime");
                OnUpdateTimeChanged();
            }
        }
        private Nullable<global::System.DateTime> _UpdateTime;
        partial void OnUpdateTimeChanging(Nullable<global::System.DateTime> value);
        partial void OnUpdateTimeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String ImagePath
        {
            get
            {
                return _ImagePath;
            }
            set
            {
                OnImagePathChanging(value);
                ReportPropertyChanging("ImagePath");
                _ImagePath = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ImagePath");
                OnImagePathChanged();
            }
        }
        private global::System.String _ImagePath;
        partial void OnImagePathChanging(global::System.String value);
        partial void OnImagePathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CourseWareId
        {
            get
            {
                return _CourseWareId;
            }
            set
            {
                OnCourseWareIdChanging(value);
                ReportPropertyChanging("CourseWareId");
                _CourseWareId = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CourseWareId");
                OnCourseWareIdChanged();
            }
        }
        private global::System.String _CourseWareId;
        partial void OnCourseWareIdChanging(global::System.String value);
        partial void OnCourseWareIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 GradeId
        {
            get
            {
                return _GradeId;
            }
            set
            {
                OnGradeIdChanging(value);
                ReportPropertyChanging("GradeId");
                _GradeId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GradeId");
                OnGradeIdChanged();
            }
        }
        private global::System.Int32 _GradeId;
        partial void OnGradeIdChanging(global::System.Int32 value);
        partial void OnGradeIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 VersionId
        {
            get
            {
                return _VersionId;
            }
            set
            {
                OnVersionIdChanging(value);
                ReportPropertyChanging("VersionId");
                _VersionId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("VersionId");
                OnVersionIdChanged();
            }
        }
        private global::System.Int32 _VersionId;
        partial void OnVersionIdChanging(global::System.Int32 value);
        partial void OnVersionIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Subjectid
        {
            get
            {
                return _Subjectid;
            }
            set
            {
                OnSubjectidChanging(value);
                ReportPropertyChanging("Subjectid");
                _Subjectid = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Subjectid");
                OnSubjectidChanged();
            }
        }
        private global::System.String _Subjectid;
        partial void OnSubjectidChanging(global::System.String value);
        partial void OnSubjectidChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String CourseWarePath
        {
            get
            {
                return _CourseWarePath;
            }
            set
            {
                OnCourseWarePathChanging(value);
                ReportPropertyChanging("CourseWarePath");
                _CourseWarePath = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("CourseWarePath");
                OnCourseWarePathChanged();
            }
        }
        private global::System.String _CourseWarePath;
        partial void OnCourseWarePathChanging(global::System.String value);
        partial void OnCourseWarePathChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String CourseWareFileType
        {
            get
            {
                return _CourseWareFileType;
            }
            set
            {
                OnCourseWareFileTypeChanging(value);
                ReportPropertyChanging("CourseWareFileType");
                _CourseWareFileType = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("CourseWareFileType");
                OnCourseWareFileTypeChanged();
            }
        }
        private global::System.String _CourseWareFileType;
        partial void OnCourseWareFileTypeChanging(global::System.String value);
        partial void OnCourseWareFileTypeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                OnUserIdChanging(value);
                ReportPropertyChanging("UserId");
                _UserId = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("UserId");
                OnUserIdChanged();
            }
        }
        private global::System.String _UserId;
        partial void OnUserIdChanging(global::System.String value);
        partial void OnUserIdChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> IsNewCheck
        {
            get
            {
                return _IsNewCheck;
            }
            set
            {
                OnIsNewCheckChanging(value);
                ReportPropertyChanging("IsNewCheck");
                _IsNewCheck = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("IsNewCheck");
                OnIsNewCheckChanged();
            }
        }
        private Nullable<global::System.Boolean> _IsNewCheck;
        partial void OnIsNewCheckChanging(Nullable<global::System.Boolean> value);
        partial void OnIsNewCheckChanged();
        #endregion
    
    
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="Chapter")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Chapter : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Chapter object.
        /// </summary>
        /// <param name="rowIndex">Initial value of the RowIndex property.</param>
        public static Chapter CreateChapter(global::System.Int64 rowIndex)
        {
            Chapter chapter = new Chapter();
            chapter.RowIndex = rowIndex;
            return chapter;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 RowIndex
        {
            get
            {
                return _RowIndex;
            }
            set
            {
                if (_RowIndex != value)
                {
                    OnRowIndexChanging(value);
                    ReportPropertyChanging("RowIndex");
                    _RowIndex = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("RowIndex");
                    OnRowIndexChanged();
                }
            }
        }
        private global::System.Int64 _RowIndex;
        partial void OnRowIndexChanging(global::System.Int64 value);
        partial void OnRowIndexChanged();
    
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
        public Nullable<global::System.Int32> Gridid
        {
            get
            {
                return _Gridid;
            }
            set
            {
                OnGrididChanging(value);
                ReportPropertyChanging("Gridid");
                _Gridid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Gridid");
                OnGrididChanged();
            }
        }
        private Nullable<global::System.Int32> _Gridid;
        partial void OnGrididChanging(Nullable<global::System.Int32> value);
        partial void OnGrididChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> Versiontype
        {
            get
            {
                return _Versiontype;
            }
            set
            {
                OnVersiontypeChanging(value);
                ReportPropertyChanging("Versiontype");
                _Versiontype = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Versiontype");
                OnVersiontypeChanged();
            }
        }
        private Nullable<global::System.Int32> _Versiontype;
        partial void OnVersiontypeChanging(Nullable<global::System.Int32> value);
        partial void OnVersiontypeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Parentsid
        {
            get
            {
                return _Parentsid;
            }
            set
            {
                OnParentsidChanging(value);
                ReportPropertyChanging("Parentsid");
                _Parentsid = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Parentsid");
                OnParentsidChanged();
            }
        }
        private global::System.String _Parentsid;
        partial void OnParentsidChanging(global::System.String value);
        partial void OnParentsidChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Chaptername
        {
            get
            {
                return _Chaptername;
            }
            set
            {
                OnChapternameChanging(value);
                ReportPropertyChanging("Chaptername");
                _Chaptername = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Chaptername");
                OnChapternameChanged();
            }
        }
        private global::System.String _Chaptername;
        partial void OnChapternameChanging(global::System.String value);
        partial void OnChapternameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> StartPageNumber
        {
            get
            {
                return _StartPageNumber;
            }
            set
            {
                OnStartPageNumberChanging(value);
                ReportPropertyChanging("StartPageNumber");
                _StartPageNumber = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StartPageNumber");
                OnStartPageNumberChanged();
            }
        }
        private Nullable<global::System.Int32> _StartPageNumber;
        partial void OnStartPageNumberChanging(Nullable<global::System.Int32> value);
        partial void OnStartPageNumberChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> EndPageNumber
        {
            get
            {
                return _EndPageNumber;
            }
            set
            {
                OnEndPageNumberChanging(value);
                ReportPropertyChanging("EndPageNumber");
                _EndPageNumber = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EndPageNumber");
                OnEndPageNumberChanged();
            }
        }
        private Nullable<global::System.Int32> _EndPageNumber;
        partial void OnEndPageNumberChanging(Nullable<global::System.Int32> value);
        partial void OnEndPageNumberChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Subjectid
        {
            get
            {
                return _Subjectid;
            }
            set
            {
                OnSubjectidChanging(value);
                ReportPropertyChanging("Subjectid");
                _Subjectid = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Subjectid");
                OnSubjectidChanged();
            }
        }
        private global::System.String _Subjectid;
        partial void OnSubjectidChanging(global::System.String value);
        partial void OnSubjectidChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> StartNo
        {
            get
            {
                return _StartNo;
            }
            set
            {
                OnStartNoChanging(value);
                ReportPropertyChanging("StartNo");
                _StartNo = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("StartNo");
                OnStartNoChanged();
            }
        }
        private Nullable<global::System.Int32> _StartNo;
        partial void OnStartNoChanging(Nullable<global::System.Int32> value);
        partial void OnStartNoChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> EndNo
        {
            get
            {
                return _EndNo;
            }
            set
            {
                OnEndNoChanging(value);
                ReportPropertyChanging("EndNo");
                _EndNo = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("EndNo");
                OnEndNoChanged();
            }
        }
        private Nullable<global::System.Int32> _EndNo;
        partial void OnEndNoChanging(Nullable<global::System.Int32> value);
        partial void OnEndNoChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String NumberType
        {
            get
            {
                return _NumberType;
            }
            set
            {
                OnNumberTypeChanging(value);
                ReportPropertyChanging("NumberType");
                _NumberType = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("NumberType");
                OnNumberTypeChanged();
            }
        }
        private global::System.String _NumberType;
        partial void OnNumberTypeChanging(global::System.String value);
        partial void OnNumberTypeChanged();
        #endregion
    
    
    }
}
