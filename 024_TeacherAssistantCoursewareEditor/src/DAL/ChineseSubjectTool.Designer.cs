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
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="ChineseSubjectTool")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class ChineseSubjectTool : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new ChineseSubjectTool object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="grade">Initial value of the Grade property.</param>
        /// <param name="volume">Initial value of the Volume property.</param>
        /// <param name="bookName">Initial value of the BookName property.</param>
        /// <param name="textRead">Initial value of the TextRead property.</param>
        /// <param name="extendedRead">Initial value of the ExtendedRead property.</param>
        /// <param name="celebrityCard">Initial value of the CelebrityCard property.</param>
        public static ChineseSubjectTool CreateChineseSubjectTool(global::System.Int64 id, global::System.String grade, global::System.String volume, global::System.String bookName, global::System.Boolean textRead, global::System.Boolean extendedRead, global::System.Boolean celebrityCard)
        {
            ChineseSubjectTool chineseSubjectTool = new ChineseSubjectTool();
            chineseSubjectTool.ID = id;
            chineseSubjectTool.Grade = grade;
            chineseSubjectTool.Volume = volume;
            chineseSubjectTool.BookName = bookName;
            chineseSubjectTool.TextRead = textRead;
            chineseSubjectTool.ExtendedRead = extendedRead;
            chineseSubjectTool.CelebrityCard = celebrityCard;
            return chineseSubjectTool;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (_ID != value)
                {
                    OnIDChanging(value);
                    ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ID");
                    OnIDChanged();
                }
            }
        }
        private global::System.Int64 _ID;
        partial void OnIDChanging(global::System.Int64 value);
        partial void OnIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Grade
        {
            get
            {
                return _Grade;
            }
            set
            {
                OnGradeChanging(value);
                ReportPropertyChanging("Grade");
                _Grade = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Grade");
                OnGradeChanged();
            }
        }
        private global::System.String _Grade;
        partial void OnGradeChanging(global::System.String value);
        partial void OnGradeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String Volume
        {
            get
            {
                return _Volume;
            }
            set
            {
                OnVolumeChanging(value);
                ReportPropertyChanging("Volume");
                _Volume = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Volume");
                OnVolumeChanged();
            }
        }
        private global::System.String _Volume;
        partial void OnVolumeChanging(global::System.String value);
        partial void OnVolumeChanged();
    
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
        public global::System.String BookName
        {
            get
            {
                return _BookName;
            }
            set
            {
                OnBookNameChanging(value);
                ReportPropertyChanging("BookName");
                _BookName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("BookName");
                OnBookNameChanged();
            }
        }
        private global::System.String _BookName;
        partial void OnBookNameChanging(global::System.String value);
        partial void OnBookNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Author
        {
            get
            {
                return _Author;
            }
            set
            {
                OnAuthorChanging(value);
                ReportPropertyChanging("Author");
                _Author = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Author");
                OnAuthorChanged();
            }
        }
        private global::System.String _Author;
        partial void OnAuthorChanging(global::System.String value);
        partial void OnAuthorChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String BirthData
        {
            get
            {
                return _BirthData;
            }
            set
            {
                OnBirthDataChanging(value);
                ReportPropertyChanging("BirthData");
                _BirthData = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("BirthData");
                OnBirthDataChanged();
            }
        }
        private global::System.String _BirthData;
        partial void OnBirthDataChanging(global::System.String value);
        partial void OnBirthDataChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String Status
        {
            get
            {
                return _Status;
            }
            set
            {
                OnStatusChanging(value);
                ReportPropertyChanging("Status");
                _Status = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("Status");
                OnStatusChanged();
            }
        }
        private global::System.String _Status;
        partial void OnStatusChanging(global::System.String value);
        partial void OnStatusChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean TextRead
        {
            get
            {
                return _TextRead;
            }
            set
            {
                OnTextReadChanging(value);
                ReportPropertyChanging("TextRead");
                _TextRead = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("TextRead");
                OnTextReadChanged();
            }
        }
        private global::System.Boolean _TextRead;
        partial void OnTextReadChanging(global::System.Boolean value);
        partial void OnTextReadChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean ExtendedRead
        {
            get
            {
                return _ExtendedRead;
            }
            set
            {
                OnExtendedReadChanging(value);
                ReportPropertyChanging("ExtendedRead");
                _ExtendedRead = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ExtendedRead");
                OnExtendedReadChanged();
            }
        }
        private global::System.Boolean _ExtendedRead;
        partial void OnExtendedReadChanging(global::System.Boolean value);
        partial void OnExtendedReadChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean CelebrityCard
        {
            get
            {
                return _CelebrityCard;
            }
            set
            {
                OnCelebrityCardChanging(value);
                ReportPropertyChanging("CelebrityCard");
                _CelebrityCard = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("CelebrityCard");
                OnCelebrityCardChanged();
            }
        }
        private global::System.Boolean _CelebrityCard;
        partial void OnCelebrityCardChanging(global::System.Boolean value);
        partial void OnCelebrityCardChanged();

        #endregion

    
    }

    #endregion

    
}
