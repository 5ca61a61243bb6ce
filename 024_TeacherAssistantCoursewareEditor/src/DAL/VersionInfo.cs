/*
 * An Entity Framework ObjectContext entity mapped to type "VersionInfo" in the "CourseModel" model
 * and keyed by No. VersionId, VersionName, SubjectId and GradeId are required; VersionList is
 * optional. Every setter reports changing and changed events to change tracking and validates
 * through StructuralObject.SetValidValue. The factory method fills all required values at once.
 */
namespace TeacherAssistant.CoursewareEditor.DAL
{
    using System;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Windows;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="CourseModel", Name="VersionInfo")]
    public class VersionInfo : EntityObject
    {
        private long _No;
        private string _VersionList;
        private string _VersionId;
        private string _VersionName;
        private string _SubjectId;
        private string _GradeId;

        /// <summary>
        /// Every non-nullable property is set here. A null for any of the four strings makes its
        /// setter throw a ConstraintException from SetValidValue.
        /// </summary>
        public static VersionInfo CreateVersionInfo(long no, string versionId, string versionName, string subjectId, string gradeId)
        {
            VersionInfo info = new VersionInfo {
                No = no,
                VersionId = versionId,
                VersionName = versionName,
                SubjectId = subjectId,
                GradeId = gradeId
            };
            return info;
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public long No
        {
            get
            {
                return this._No;
            }
            set
            {
                // The key setter skips notifications when the value is unchanged.
                if (this._No != value)
                {
                    this.ReportPropertyChanging("No");
                    this._No = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("No");
                }
            }
        }

        /// <summary>
        /// VersionList is the only string property here that accepts null.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string VersionList
        {
            get
            {
                return this._VersionList;
            }
            set
            {
                // Reported on every assignment, even when the value is unchanged.
                this.ReportPropertyChanging("VersionList");
                this._VersionList = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("VersionList");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public string VersionId
        {
            get
            {
                return this._VersionId;
            }
            set
            {
                this.ReportPropertyChanging("VersionId");
                // Passing false to SetValidValue rejects null with a ConstraintException.
                this._VersionId = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("VersionId");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string VersionName
        {
            get
            {
                return this._VersionName;
            }
            set
            {
                this.ReportPropertyChanging("VersionName");
                // Null is rejected here, as for VersionId.
                this._VersionName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("VersionName");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string SubjectId
        {
            get
            {
                return this._SubjectId;
            }
            set
            {
                this.ReportPropertyChanging("SubjectId");
                // A null SubjectId throws instead of being stored.
                this._SubjectId = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("SubjectId");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public string GradeId
        {
            get
            {
                return this._GradeId;
            }
            set
            {
                this.ReportPropertyChanging("GradeId");
                // GradeId is required, so a null value throws here.
                this._GradeId = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("GradeId");
            }
        }
    }
}
