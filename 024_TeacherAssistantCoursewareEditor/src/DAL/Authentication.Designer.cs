using System;
using System.Data.Objects.DataClasses;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace TeacherAssistant.CoursewareEditor.DAL
{
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="ResourcesFromPEP")]
    public class ResourcesFromPEP : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static ResourcesFromPEP CreateResourcesFromPEP(global::System.String resourceName, global::System.String resourceUri, global::System.Int32 resourceID)
        {
            ResourcesFromPEP resourcesFromPEP = new ResourcesFromPEP();
            resourcesFromPEP.ResourceName = resourceName;
            resourcesFromPEP.ResourceUri = resourceUri;
            resourcesFromPEP.ResourceID = resourceID;
            return resourcesFromPEP;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string ResourceName
        {
            get
            {
                return _ResourceName;
            }
            set
            {
                this.ReportPropertyChanging("ResourceName");
                _ResourceName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ResourceName");
            }
        }
        private string _ResourceName;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string ResourceUri
        {
            get
            {
                return _ResourceUri;
            }
            set
            {
                this.ReportPropertyChanging("ResourceUri");
                _ResourceUri = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ResourceUri");
            }
        }
        private string _ResourceUri;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public int ResourceID
        {
            get
            {
                return _ResourceID;
            }
            set
            {
                if (_ResourceID != value)
                {
                    this.ReportPropertyChanging("ResourceID");
                    _ResourceID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ResourceID");
                }
            }
        }
        private int _ResourceID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string ChapterID
        {
            get
            {
                return _ChapterID;
            }
            set
            {
                this.ReportPropertyChanging("ChapterID");
                _ChapterID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ChapterID");
            }
        }
        private string _ChapterID;
    }
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="NewObjectProcessRecord")]
    public class NewObjectProcessRecord : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static NewObjectProcessRecord CreateNewObjectProcessRecord(global::System.Int64 id)
        {
            NewObjectProcessRecord newObjectProcessRecord = new NewObjectProcessRecord();
            newObjectProcessRecord.ID = id;
            return newObjectProcessRecord;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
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
                    this.ReportPropertyChanging("ID");
                    _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ID");
                }
            }
        }
        private global::System.Int64 _ID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string Guid
        {
            get
            {
                return _Guid;
            }
            set
            {
                this.ReportPropertyChanging("Guid");
                _Guid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Guid");
            }
        }
        private string _Guid;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.DateTime> ProcessDateTime
        {
            get
            {
                return _ProcessDateTime;
            }
            set
            {
                this.ReportPropertyChanging("ProcessDateTime");
                _ProcessDateTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ProcessDateTime");
            }
        }
        private Nullable<global::System.DateTime> _ProcessDateTime;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UserCount
        {
            get
            {
                return _UserCount;
            }
            set
            {
                this.ReportPropertyChanging("UserCount");
                _UserCount = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserCount");
            }
        }
        private string _UserCount;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string ChapterID
        {
            get
            {
                return _ChapterID;
            }
            set
            {
                this.ReportPropertyChanging("ChapterID");
                _ChapterID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ChapterID");
            }
        }
        private string _ChapterID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string NewObjectType
        {
            get
            {
                return _NewObjectType;
            }
            set
            {
                this.ReportPropertyChanging("NewObjectType");
                _NewObjectType = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("NewObjectType");
            }
        }
        private string _NewObjectType;
    }
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="ProductInfo")]
    public class ProductInfo : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static ProductInfo CreateProductInfo(global::System.Int64 no)
        {
            ProductInfo productInfo = new ProductInfo();
            productInfo.No = no;
            return productInfo;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Int64 No
        {
            get
            {
                return _No;
            }
            set
            {
                if (_No != value)
                {
                    this.ReportPropertyChanging("No");
                    _No = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("No");
                }
            }
        }
        private global::System.Int64 _No;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UserAccount
        {
            get
            {
                return _UserAccount;
            }
            set
            {
                this.ReportPropertyChanging("UserAccount");
                _UserAccount = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserAccount");
            }
        }
        private string _UserAccount;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string ProductID
        {
            get
            {
                return _ProductID;
            }
            set
            {
                this.ReportPropertyChanging("ProductID");
                _ProductID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ProductID");
            }
        }
        private string _ProductID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ID");
            }
        }
        private string _ID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                _Name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.DateTime> EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                this.ReportPropertyChanging("EndTime");
                _EndTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("EndTime");
            }
        }
        private Nullable<global::System.DateTime> _EndTime;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string PersonID
        {
            get
            {
                return _PersonID;
            }
            set
            {
                this.ReportPropertyChanging("PersonID");
                _PersonID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PersonID");
            }
        }
        private string _PersonID;
    }
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="GradeInfo")]
    public class GradeInfo : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static GradeInfo CreateGradeInfo(global::System.String gradeId, global::System.String gradeName, global::System.String gradeStage)
        {
            GradeInfo gradeInfo = new GradeInfo();
            gradeInfo.GradeId = gradeId;
            gradeInfo.GradeName = gradeName;
            gradeInfo.GradeStage = gradeStage;
            return gradeInfo;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string GradeList
        {
            get
            {
                return _GradeList;
            }
            set
            {
                this.ReportPropertyChanging("GradeList");
                _GradeList = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("GradeList");
            }
        }
        private string _GradeList;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public string GradeId
        {
            get
            {
                return _GradeId;
            }
            set
            {
                if (_GradeId != value)
                {
                    this.ReportPropertyChanging("GradeId");
                    _GradeId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("GradeId");
                }
            }
        }
        private string _GradeId;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string GradeName
        {
            get
            {
                return _GradeName;
            }
            set
            {
                this.ReportPropertyChanging("GradeName");
                _GradeName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("GradeName");
            }
        }
        private string _GradeName;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string GradeStage
        {
            get
            {
                return _GradeStage;
            }
            set
            {
                this.ReportPropertyChanging("GradeStage");
                _GradeStage = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("GradeStage");
            }
        }
        private string _GradeStage;
    }
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="Privince")]
    public class Privince : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static Privince CreatePrivince(global::System.Int64 pKID)
        {
            Privince privince = new Privince();
            privince.PKID = pKID;
            return privince;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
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
                    this.ReportPropertyChanging("PKID");
                    _PKID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PKID");
                }
            }
        }
        private global::System.Int64 _PKID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ID");
            }
        }
        private string _ID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string NAME
        {
            get
            {
                return _NAME;
            }
            set
            {
                this.ReportPropertyChanging("NAME");
                _NAME = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("NAME");
            }
        }
        private string _NAME;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string CODE
        {
            get
            {
                return _CODE;
            }
            set
            {
                this.ReportPropertyChanging("CODE");
                _CODE = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CODE");
            }
        }
        private string _CODE;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string NEXTCOUNT
        {
            get
            {
                return _NEXTCOUNT;
            }
            set
            {
                this.ReportPropertyChanging("NEXTCOUNT");
                _NEXTCOUNT = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("NEXTCOUNT");
            }
        }
        private string _NEXTCOUNT;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UD1
        {
            get
            {
                return _UD1;
            }
            set
            {
                this.ReportPropertyChanging("UD1");
                _UD1 = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UD1");
            }
        }
        private string _UD1;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UD2
        {
            get
            {
                return _UD2;
            }
            set
            {
                this.ReportPropertyChanging("UD2");
                _UD2 = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UD2");
            }
        }
        private string _UD2;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.DateTime> Updatetime
        {
            get
            {
                return _Updatetime;
            }
            set
            {
                this.ReportPropertyChanging("Updatetime");
                _Updatetime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Updatetime");
            }
        }
        private Nullable<global::System.DateTime> _Updatetime;
    }
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="DownLoad")]
    public class DownLoad : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static DownLoad CreateDownLoad(global::System.String gUID, global::System.String glid, global::System.String path, global::System.DateTime mapTime, global::System.Int32 segment, global::System.String url, global::System.Boolean auto)
        {
            DownLoad downLoad = new DownLoad();
            downLoad.GUID = gUID;
            downLoad.Glid = glid;
            downLoad.Path = path;
            downLoad.MapTime = mapTime;
            downLoad.Segment = segment;
            downLoad.Url = url;
            downLoad.Auto = auto;
            return downLoad;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public string GUID
        {
            get
            {
                return _GUID;
            }
            set
            {
                if (_GUID != value)
                {
                    this.ReportPropertyChanging("GUID");
                    _GUID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    this.ReportPropertyChanged("GUID");
                }
            }
        }
        private string _GUID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string Glid
        {
            get
            {
                return _Glid;
            }
            set
            {
                this.ReportPropertyChanging("Glid");
                _Glid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Glid");
            }
        }
        private string _Glid;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                this.ReportPropertyChanging("Path");
                _Path = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Path");
            }
        }
        private string _Path;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.DateTime MapTime
        {
            get
            {
                return _MapTime;
            }
            set
            {
                this.ReportPropertyChanging("MapTime");
                _MapTime = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MapTime");
            }
        }
        private global::System.DateTime _MapTime;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Int32 Segment
        {
            get
            {
                return _Segment;
            }
            set
            {
                this.ReportPropertyChanging("Segment");
                _Segment = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Segment");
            }
        }
        private global::System.Int32 _Segment;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                this.ReportPropertyChanging("Url");
                _Url = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Url");
            }
        }
        private string _Url;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        public global::System.Boolean Auto
        {
            get
            {
                return _Auto;
            }
            set
            {
                this.ReportPropertyChanging("Auto");
                _Auto = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Auto");
            }
        }
        private global::System.Boolean _Auto;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string PPT
        {
            get
            {
                return _PPT;
            }
            set
            {
                this.ReportPropertyChanging("PPT");
                _PPT = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PPT");
            }
        }
        private string _PPT;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.Boolean> AR
        {
            get
            {
                return _AR;
            }
            set
            {
                this.ReportPropertyChanging("AR");
                _AR = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("AR");
            }
        }
        private Nullable<global::System.Boolean> _AR;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string MT
        {
            get
            {
                return _MT;
            }
            set
            {
                this.ReportPropertyChanging("MT");
                _MT = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MT");
            }
        }
        private string _MT;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.Int64> FS
        {
            get
            {
                return _FS;
            }
            set
            {
                this.ReportPropertyChanging("FS");
                _FS = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FS");
            }
        }
        private Nullable<global::System.Int64> _FS;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<global::System.DateTime> LM
        {
            get
            {
                return _LM;
            }
            set
            {
                this.ReportPropertyChanging("LM");
                _LM = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("LM");
            }
        }
        private Nullable<global::System.DateTime> _LM;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                this.ReportPropertyChanging("UserId");
                _UserId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserId");
            }
        }
        private string _UserId;
    }
    
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="School")]
    public class School : global::System.Data.Objects.DataClasses.EntityObject
    {

        public static School CreateSchool(global::System.Int64 pKID)
        {
            School school = new School();
            school.PKID = pKID;
            return school;
        }

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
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
                    this.ReportPropertyChanging("PKID");
                    _PKID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("PKID");
                }
            }
        }
        private global::System.Int64 _PKID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ID");
            }
        }
        private string _ID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string NAME
        {
            get
            {
                return _NAME;
            }
            set
            {
                this.ReportPropertyChanging("NAME");
                _NAME = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("NAME");
            }
        }
        private string _NAME;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string PRIVINCEID
        {
            get
            {
                return _PRIVINCEID;
            }
            set
            {
                this.ReportPropertyChanging("PRIVINCEID");
                _PRIVINCEID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PRIVINCEID");
            }
        }
        private string _PRIVINCEID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string CITYID
        {
            get
            {
                return _CITYID;
            }
            set
            {
                this.ReportPropertyChanging("CITYID");
                _CITYID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CITYID");
            }
        }
        private string _CITYID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string AREAID
        {
            get
            {
                return _AREAID;
            }
            set
            {
                this.ReportPropertyChanging("AREAID");
                _AREAID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("AREAID");
            }
        }
        private string _AREAID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string PLATFORMID
        {
            get
            {
                return _PLATFORMID;
            }
            set
            {
                this.ReportPropertyChanging("PLATFORMID");
                _PLATFORMID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PLATFORMID");
            }
        }
        private string _PLATFORMID;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string PLATFORMNAME
        {
            get
            {
                return _PLATFORMNAME;
            }
            set
            {
                this.ReportPropertyChanging("PLATFORMNAME");
                _PLATFORMNAME = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PLATFORMNAME");
            }
        }
        private string _PLATFORMNAME;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string CODE
        {
            get
            {
                return _CODE;
            }
            set
            {
                this.ReportPropertyChanging("CODE");
                _CODE = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CODE");
            }
        }
        private string _CODE;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string NEXTCOUNT
        {
            get
            {
                return _NEXTCOUNT;
            }
            set
            {
                this.ReportPropertyChanging("NEXTCOUNT");
                _NEXTCOUNT = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("NEXTCOUNT");
            }
        }
        private string _NEXTCOUNT;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UD1
        {
            get
            {
                return _UD1;
            }
            set
            {
                this.ReportPropertyChanging("UD1");
                _UD1 = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UD1");
            }
        }
        private string _UD1;

        [DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string UD2
        {
            get
            {
                return _UD2;
            }
            set
            {
                this.ReportPropertyChanging("UD2");
                _UD2 = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UD2");
            }
        }
        private string _UD2;
    }
}
