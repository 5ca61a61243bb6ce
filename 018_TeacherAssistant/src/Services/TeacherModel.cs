/*
 * Holds a teacher's profile for JSON round-tripping: under opt-in serialization only members
 * marked JsonProperty are written or read, namely id, name, type, school fields, class list and
 * the two load flags, while session id, gender, platform codes and HasChanged are not. UserId,
 * UserName and RealName are read-only aliases of Id and Name. ClassCollection adds removal of a
 * class by its id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Quanevel.Common.Model;
using Quanevel.Common.Network;
using Quanevel.Common.ManageMyResource;
using TeacherAssistant.Models;
using TeacherAssistant.Core;

namespace TeacherAssistant.Services
{
    /// <summary>
    /// 教师
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TeacherModel
    {
        private string _id;
        private string _name;
        private string _type;
        private string _schoolId;
        private string _schoolName;
        private bool _cacheLoaded;
        private bool _cloudLoaded;

        [JsonProperty("userid")]
        public string Id
        {
            set { _id = value; }
            get { return this._id; }
        }

        [JsonProperty("name")]
        public string Name
        {
            set
            {
                // A null value is ignored, so after Name = "A", setting Name = null leaves "A"; a
                // JSON null therefore never clears an earlier value.
                if (value != null && !value.Equals(this._name))
                {
                    _name = value;
                }
            }
            get { return this._name; }
        }

        [JsonProperty("type")]
        public string Type
        {
            set
            {
                if (value != null && !value.Equals(this._type))
                {
                    _type = value;
                }
            }
            get { return this._type; }
        }

        [JsonProperty("schoolId")]
        public string SchoolId
        {
            set
            {
                if (value != null && !value.Equals(this._schoolId))
                {
                    _schoolId = value;
                }
            }
            get { return this._schoolId; }
        }

        [JsonProperty("schoolName")]
        public string SchoolName
        {
            set
            {
                if (value != null && !value.Equals(this._schoolName))
                {
                    _schoolName = value;
                }
            }
            get { return this._schoolName; }
        }

        /// <summary>
        /// With no setter, deserialization adds items to the collection created with the object
        /// rather than replacing it.
        /// </summary>
        [JsonProperty("classlist")]
        public ClassCollection Classs
        {
            get { return _classs; }
        }

        private ClassCollection _classs = new ClassCollection();

        [JsonProperty("cacheLoaded")]
        public bool CacheLoaded
        {
            get
            {
                return _cacheLoaded;
            }
            set
            {
                // The comparison only skips writing a value that is already held; nothing else
                // happens on change.
                if (!value.Equals(_cacheLoaded))
                {
                    _cacheLoaded = value;
                }
            }
        }
        [JsonProperty("cloudLoaded")]
        public bool CloudLoaded
        {
            get
            {
                return _cloudLoaded;
            }
            set
            {
                if (!value.Equals(_cloudLoaded))
                {
                    _cloudLoaded = value;
                }
            }
        }

        /// <summary>
        /// Alias of Id, so the two can never disagree.
        /// </summary>
        public string UserId
        {
            get { return this.Id; }
        }

        public string UserName
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Not marked JsonProperty, so under opt-in it is neither serialized nor read from JSON.
        /// </summary>
        public string USessionId
        {
            set;
            get;
        }

        public string RealName
        {
            get { return this.Name; }
        }

        public string Gender
        {
            set;
            get;
        }


        /// <summary>
        /// 二级分销平台的业务平台
        /// </summary>
        public string PlatformCode
        {
            set;
            get;
        }


        /// <summary>
        /// 一级分销平台的业务平台
        /// </summary>
        public string LoginPlatformCode
        {
            set;
            get;
        }


        private bool hasChanged = false;

        /// <summary>
        /// Excluded from JSON, both by the attribute and by the opt-in rule.
        /// </summary>
        [JsonIgnore]
        public bool HasChanged
        {
            get { return hasChanged; }
            set { hasChanged = value; }
        }


    }

    public class ClassCollection : ObservableCollection<ClassModel>
    {
        /// <summary>
        /// Removes only the first class whose ClassId matches; later duplicates stay, and an
        /// unknown id is a no-op.
        /// </summary>
        public void Remove(string classId)
        {

            var deleteItem = this.FirstOrDefault(item => item.ClassId == classId);
            if (deleteItem != null)
            {
                // The argument is a ClassModel, so this calls the inherited overload rather than
                // recursing.
                this.Remove(deleteItem);
            }
        }
    }
}
