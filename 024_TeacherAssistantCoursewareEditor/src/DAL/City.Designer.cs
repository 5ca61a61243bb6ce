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
    [EdmEntityTypeAttribute(NamespaceName="CourseModel", Name="City")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class City : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new City object.
        /// </summary>
        /// <param name="pKID">Initial value of the PKID property.</param>
        public static City CreateCity(global::System.Int64 pKID)
        {
            City city = new City();
            city.PKID = pKID;
            return city;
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

    #endregion

    
}
