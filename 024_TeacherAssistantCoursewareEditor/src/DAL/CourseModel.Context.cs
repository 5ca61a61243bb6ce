/*
 * Builds an Entity Framework ObjectContext over the CourseEntities container and hands out typed
 * access to its entity sets. A context can be opened from a configured connection name, an
 * explicit connection string, or an existing EntityConnection. Each ObjectSet property creates its
 * set the first time it is read and caches it in a private field. Each AddTo method registers a
 * new entity under the matching set name. Reads and adds share this context's change tracker, so
 * new entities stay pending until the base class saves changes.
 */
namespace TeacherAssistant.CoursewareEditor.DAL
{
    using System.Data.Objects;
    using System.Data.EntityClient;

    public partial class CourseEntities : ObjectContext
    {
        /// <summary>
        /// The first argument is looked up as a named connection string in the application
        /// configuration. The second argument is the default container, which lets the unqualified
        /// set names below, such as "Chapters", resolve. Construction fails if that configuration
        /// entry is missing.
        /// </summary>
        public CourseEntities()
            : base("name=CourseEntities", "CourseEntities")
        {
            // ObjectContext leaves lazy loading off by default, so every constructor turns it on.
            // Related objects then load on first access while this context is still open.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// The string may be a "name=" reference or a full entity connection string carrying
        /// metadata, provider and store connection details. The same default container name applies
        /// as in the parameterless constructor.
        /// </summary>
        public CourseEntities(string connectionString)
            : base(connectionString, "CourseEntities")
        {
            // Set again here because each constructor is a separate path, and none of them calls
            // another.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// Reuses a connection the caller has already built, so its metadata must describe the
        /// CourseEntities container.
        /// </summary>
        public CourseEntities(EntityConnection connection)
            : base(connection, "CourseEntities")
        {
            // Kept identical to the other constructors, so a context behaves the same however it
            // was opened.
            this.ContextOptions.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// On first read this calls CreateObjectSet with the literal set name and caches the
        /// result. Later reads on the same context return that same instance. The name must match a
        /// set in the container, or the first read fails.
        /// </summary>
        public ObjectSet<ChineseSubjectTool> ChineseSubjectTools
        {
            get
            {
                // A null field means the set has not been requested yet on this context instance.
                if ((_ChineseSubjectTools == null))
                {
                    _ChineseSubjectTools = base.CreateObjectSet<ChineseSubjectTool>("ChineseSubjectTools");
                }
                return _ChineseSubjectTools;
            }
        }
        /// <summary>
        /// Stays null until ChineseSubjectTools is read, and is never reset afterwards.
        /// </summary>
        private ObjectSet<ChineseSubjectTool> _ChineseSubjectTools;
    
        /// <summary>
        /// Same create-once pattern; "ResourcesFromPEPs" must match the model's set name exactly.
        /// </summary>
        public ObjectSet<ResourcesFromPEP> ResourcesFromPEPs
        {
            get
            {
                if ((_ResourcesFromPEPs == null))
                {
                    _ResourcesFromPEPs = base.CreateObjectSet<ResourcesFromPEP>("ResourcesFromPEPs");
                }
                return _ResourcesFromPEPs;
            }
        }
        private ObjectSet<ResourcesFromPEP> _ResourcesFromPEPs;
    
        /// <summary>
        /// Same create-once pattern over the SystemConfigs set.
        /// </summary>
        public ObjectSet<SystemConfig> SystemConfigs
        {
            get
            {
                if ((_SystemConfigs == null))
                {
                    _SystemConfigs = base.CreateObjectSet<SystemConfig>("SystemConfigs");
                }
                return _SystemConfigs;
            }
        }
        private ObjectSet<SystemConfig> _SystemConfigs;
    
        /// <summary>
        /// The set name is "GradeInfoes", spelled as the model declares it; renaming the literal
        /// alone would break the lookup.
        /// </summary>
        public ObjectSet<GradeInfo> GradeInfoes
        {
            get
            {
                if ((_GradeInfoes == null))
                {
                    _GradeInfoes = base.CreateObjectSet<GradeInfo>("GradeInfoes");
                }
                return _GradeInfoes;
            }
        }
        private ObjectSet<GradeInfo> _GradeInfoes;
    
        public ObjectSet<SubjectInfo> SubjectInfoes
        {
            get
            {
                if ((_SubjectInfoes == null))
                {
                    _SubjectInfoes = base.CreateObjectSet<SubjectInfo>("SubjectInfoes");
                }
                return _SubjectInfoes;
            }
        }
        private ObjectSet<SubjectInfo> _SubjectInfoes;
    
        public ObjectSet<UserLoginInfo> UserLoginInfoes
        {
            get
            {
                if ((_UserLoginInfoes == null))
                {
                    _UserLoginInfoes = base.CreateObjectSet<UserLoginInfo>("UserLoginInfoes");
                }
                return _UserLoginInfoes;
            }
        }
        private ObjectSet<UserLoginInfo> _UserLoginInfoes;
    
        public ObjectSet<VersionInfo> VersionInfoes
        {
            get
            {
                if ((_VersionInfoes == null))
                {
                    _VersionInfoes = base.CreateObjectSet<VersionInfo>("VersionInfoes");
                }
                return _VersionInfoes;
            }
        }
        private ObjectSet<VersionInfo> _VersionInfoes;
    
        /// <summary>
        /// Chapters follows the same pattern; its entity key is RowIndex, as defined in the model
        /// classes.
        /// </summary>
        public ObjectSet<Chapter> Chapters
        {
            get
            {
                if ((_Chapters == null))
                {
                    _Chapters = base.CreateObjectSet<Chapter>("Chapters");
                }
                return _Chapters;
            }
        }
        private ObjectSet<Chapter> _Chapters;
    
        public ObjectSet<ProductInfo> ProductInfoes
        {
            get
            {
                if ((_ProductInfoes == null))
                {
                    _ProductInfoes = base.CreateObjectSet<ProductInfo>("ProductInfoes");
                }
                return _ProductInfoes;
            }
        }
        private ObjectSet<ProductInfo> _ProductInfoes;
    
        public ObjectSet<UserPurview> UserPurviews
        {
            get
            {
                if ((_UserPurviews == null))
                {
                    _UserPurviews = base.CreateObjectSet<UserPurview>("UserPurviews");
                }
                return _UserPurviews;
            }
        }
        private ObjectSet<UserPurview> _UserPurviews;
    
        public ObjectSet<DownLoad> DownLoads
        {
            get
            {
                if ((_DownLoads == null))
                {
                    _DownLoads = base.CreateObjectSet<DownLoad>("DownLoads");
                }
                return _DownLoads;
            }
        }
        private ObjectSet<DownLoad> _DownLoads;
    
        public ObjectSet<UserInfo> UserInfoes
        {
            get
            {
                if ((_UserInfoes == null))
                {
                    _UserInfoes = base.CreateObjectSet<UserInfo>("UserInfoes");
                }
                return _UserInfoes;
            }
        }
        private ObjectSet<UserInfo> _UserInfoes;
    
        /// <summary>
        /// Coursewares is created on first read like the others and cached for the lifetime of the
        /// context.
        /// </summary>
        public ObjectSet<Courseware> Coursewares
        {
            get
            {
                if ((_Coursewares == null))
                {
                    _Coursewares = base.CreateObjectSet<Courseware>("Coursewares");
                }
                return _Coursewares;
            }
        }
        private ObjectSet<Courseware> _Coursewares;
    
        public ObjectSet<NewObjectProcessRecord> NewObjectProcessRecords
        {
            get
            {
                if ((_NewObjectProcessRecords == null))
                {
                    _NewObjectProcessRecords = base.CreateObjectSet<NewObjectProcessRecord>("NewObjectProcessRecords");
                }
                return _NewObjectProcessRecords;
            }
        }
        private ObjectSet<NewObjectProcessRecord> _NewObjectProcessRecords;
    
        public ObjectSet<Area> Areas
        {
            get
            {
                if ((_Areas == null))
                {
                    _Areas = base.CreateObjectSet<Area>("Areas");
                }
                return _Areas;
            }
        }
        private ObjectSet<Area> _Areas;
    
        public ObjectSet<City> Cities
        {
            get
            {
                if ((_Cities == null))
                {
                    _Cities = base.CreateObjectSet<City>("Cities");
                }
                return _Cities;
            }
        }
        private ObjectSet<City> _Cities;
    
        public ObjectSet<School> Schools
        {
            get
            {
                if ((_Schools == null))
                {
                    _Schools = base.CreateObjectSet<School>("Schools");
                }
                return _Schools;
            }
        }
        private ObjectSet<School> _Schools;
    
        /// <summary>
        /// "Privinces" is the set name as it stands in the model, and the entity type is Privince;
        /// both must stay in step with the model.
        /// </summary>
        public ObjectSet<Privince> Privinces
        {
            get
            {
                if ((_Privinces == null))
                {
                    _Privinces = base.CreateObjectSet<Privince>("Privinces");
                }
                return _Privinces;
            }
        }
        private ObjectSet<Privince> _Privinces;
    
        /// <summary>
        /// BookShelves is the last lazily created set; its entity requires CourseWareId, GradeId,
        /// VersionId, Subjectid and CourseWarePath.
        /// </summary>
        public ObjectSet<BookShelf> BookShelves
        {
            get
            {
                if ((_BookShelves == null))
                {
                    _BookShelves = base.CreateObjectSet<BookShelf>("BookShelves");
                }
                return _BookShelves;
            }
        }
        private ObjectSet<BookShelf> _BookShelves;

        /// <summary>
        /// AddObject marks the entity as Added under the named set without touching the database.
        /// The insert happens only when the base class saves changes. An entity already tracked by
        /// this or another context cannot be added again.
        /// </summary>
        public void AddToChineseSubjectTools(ChineseSubjectTool chineseSubjectTool)
        {
            base.AddObject("ChineseSubjectTools", chineseSubjectTool);
        }

        /// <summary>
        /// Same pattern: the literal must equal the set name used by the ResourcesFromPEPs
        /// property.
        /// </summary>
        public void AddToResourcesFromPEPs(ResourcesFromPEP resourcesFromPEP)
        {
            base.AddObject("ResourcesFromPEPs", resourcesFromPEP);
        }

        public void AddToSystemConfigs(SystemConfig systemConfig)
        {
            base.AddObject("SystemConfigs", systemConfig);
        }

        /// <summary>
        /// The string must match the property's set name, "GradeInfoes".
        /// </summary>
        public void AddToGradeInfoes(GradeInfo gradeInfo)
        {
            base.AddObject("GradeInfoes", gradeInfo);
        }

        public void AddToSubjectInfoes(SubjectInfo subjectInfo)
        {
            base.AddObject("SubjectInfoes", subjectInfo);
        }

        public void AddToUserLoginInfoes(UserLoginInfo userLoginInfo)
        {
            base.AddObject("UserLoginInfoes", userLoginInfo);
        }

        public void AddToVersionInfoes(VersionInfo versionInfo)
        {
            base.AddObject("VersionInfoes", versionInfo);
        }

        /// <summary>
        /// A Chapter added here is inserted on save with the RowIndex it carries as its key.
        /// </summary>
        public void AddToChapters(Chapter chapter)
        {
            base.AddObject("Chapters", chapter);
        }

        public void AddToProductInfoes(ProductInfo productInfo)
        {
            base.AddObject("ProductInfoes", productInfo);
        }

        public void AddToUserPurviews(UserPurview userPurview)
        {
            base.AddObject("UserPurviews", userPurview);
        }

        public void AddToDownLoads(DownLoad downLoad)
        {
            base.AddObject("DownLoads", downLoad);
        }

        public void AddToUserInfoes(UserInfo userInfo)
        {
            base.AddObject("UserInfoes", userInfo);
        }

        /// <summary>
        /// Queues a Courseware for insertion; until saving, it is tracked only in this context.
        /// </summary>
        public void AddToCoursewares(Courseware courseware)
        {
            base.AddObject("Coursewares", courseware);
        }

        public void AddToNewObjectProcessRecords(NewObjectProcessRecord newObjectProcessRecord)
        {
            base.AddObject("NewObjectProcessRecords", newObjectProcessRecord);
        }

        public void AddToAreas(Area area)
        {
            base.AddObject("Areas", area);
        }

        public void AddToCities(City city)
        {
            base.AddObject("Cities", city);
        }

        public void AddToSchools(School school)
        {
            base.AddObject("Schools", school);
        }

        /// <summary>
        /// Uses the "Privinces" set name, matching the Privinces property above.
        /// </summary>
        public void AddToPrivinces(Privince privince)
        {
            base.AddObject("Privinces", privince);
        }

        /// <summary>
        /// Queues a BookShelf for insertion. Its non-nullable string columns CourseWareId,
        /// Subjectid and CourseWarePath must hold values before saving, since their setters reject
        /// null.
        /// </summary>
        public void AddToBookShelves(BookShelf bookShelf)
        {
            base.AddObject("BookShelves", bookShelf);
        }
    }
}
