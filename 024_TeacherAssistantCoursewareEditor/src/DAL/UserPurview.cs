/*
 * An Entity Framework ObjectContext entity mapped to type "UserPurview" in the "CourseModel"
 * conceptual model and keyed by No. Each setter wraps its assignment in ReportPropertyChanging and
 * ReportPropertyChanged, so change tracking records the edit, and passes the value through
 * StructuralObject.SetValidValue. No is the only non-nullable property; all the string properties
 * accept null. DataContract with IsReference set lets the data contract serializer keep object
 * references when serializing.
 */
namespace TeacherAssistant.CoursewareEditor.DAL
{
    using System;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="CourseModel", Name="UserPurview")]
    public class UserPurview : EntityObject
    {
        /// <summary>
        /// These backing fields are written only through the property setters, so change
        /// notifications are never bypassed.
        /// </summary>
        private long _No;
        private string _UserAccount;
        private string _ProductID;
        private string _Section;
        private string _Subject;
        private string _Grade;
        private string _Volume;
        private string _PersonID;

        /// <summary>
        /// Only the key is set; every string property starts as null.
        /// </summary>
        public static UserPurview CreateUserPurview(long no)
        {
            UserPurview purview = new UserPurview {
                No = no
            };
            return purview;
        }

        /// <summary>
        /// EntityKeyProperty marks No as the entity key, and IsNullable false makes it required.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false), DataMember]
        public long No
        {
            get
            {
                return this._No;
            }
            set
            {
                // No raises notifications only when the value actually changes.
                if (this._No != value)
                {
                    this.ReportPropertyChanging("No");
                    this._No = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("No");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string PersonID
        {
            get
            {
                return this._PersonID;
            }
            set
            {
                // The string setters report a change even when the new value equals the old one.
                this.ReportPropertyChanging("PersonID");
                // Passing true to SetValidValue accepts null, so this column can be cleared.
                this._PersonID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PersonID");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string ProductID
        {
            get
            {
                return this._ProductID;
            }
            set
            {
                this.ReportPropertyChanging("ProductID");
                // Same nullable rule as PersonID: null is stored as is.
                this._ProductID = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ProductID");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Section
        {
            get
            {
                return this._Section;
            }
            set
            {
                this.ReportPropertyChanging("Section");
                // Null is accepted here as well.
                this._Section = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Section");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Subject
        {
            get
            {
                return this._Subject;
            }
            set
            {
                this.ReportPropertyChanging("Subject");
                this._Subject = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Subject");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string Grade
        {
            get
            {
                return this._Grade;
            }
            set
            {
                this.ReportPropertyChanging("Grade");
                this._Grade = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Grade");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string Volume
        {
            get
            {
                return this._Volume;
            }
            set
            {
                this.ReportPropertyChanging("Volume");
                this._Volume = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Volume");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string UserAccount
        {
            get
            {
                return this._UserAccount;
            }
            set
            {
                this.ReportPropertyChanging("UserAccount");
                // Null is accepted, like every other string in this entity.
                this._UserAccount = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("UserAccount");
            }
        }
    }
}
