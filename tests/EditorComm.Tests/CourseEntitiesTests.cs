using System;
using System.Data;
using System.Data.EntityClient;
using System.Data.Metadata.Edm;
using System.Linq;
using TeacherAssistant.CoursewareEditor.DAL;
using Xunit;

namespace EditorComm.Tests
{
    /// <summary>
    /// The editor's local data through the EF context CourseEntities, as the program's config names it.
    /// </summary>
    public class CourseEntitiesTests
    {
        static CourseEntitiesTests()
        {
            MonoConfig.KeepClientConfiguration();
            // Mono's System.Data.Entity lacks the EDM schema resources that .NET Framework's holds; EF6 carries the same files.
            AppDomain.CurrentDomain.ResourceResolve += (s, e) =>
                e.Name.StartsWith("System.Data.Resources.") ? System.Reflection.Assembly.Load("EntityFramework") : null;
        }

        [Fact]
        public void ContextLoadsItsModelFromTheConfiguredConnectionString()
        {
            // Reading rows needs System.Data.SQLite.Linq's provider manifest, which fails against System.Data.SQLite 1.0.119
            // (it calls SQLiteConnection.ParseConnectionString(string, bool, bool), gone in 1.0.119); with 1.0.115.5 the
            // same model reads the shelf back. Here: connection string by name, csdl from 024's resources, the sets.
            using (var db = new CourseEntities())
            {
                var sets = db.MetadataWorkspace.GetEntityContainer("CourseEntities", DataSpace.CSpace).BaseEntitySets;
                Assert.Equal(19, sets.Count);
                Assert.Equal(new[] { "No", "VersionList", "VersionId", "VersionName", "SubjectId", "GradeId" },
                    sets["VersionInfoes"].ElementType.Members.Select(m => m.Name).ToArray());
                Assert.Equal("RowIdPK", sets["BookShelves"].ElementType.KeyMembers.Single().Name);
                // The store connection comes from the factory the config registers as System.Data.SQLite.Linq.
                Assert.IsType<System.Data.SQLite.SQLiteConnection>(((EntityConnection)db.Connection).StoreConnection);
            }
        }
    }
}
