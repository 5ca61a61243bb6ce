using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EditorServer;
using TeacherAssistant.CoursewareEditor.BookStore.Model;
using OrmSynchronize = TeacherAssistant.CoursewareEditor.DAL.OrmSynchronize;
using TeacherAssistant.CoursewareEditor.DAL.NetModel;
using TeacherAssistant.CoursewareEditor.Model.ShowUserInfo;
using TeacherAssistant.CoursewareEditor.ViewModel;
using Xunit;

namespace EditorComm.Tests
{
    /// <summary>
    /// The editor's data layer: requests through ModelFactory to the stand-in back end and the bookshelf
    /// table migration of DB\Course.db.
    /// </summary>
    public class EditorDataTests
    {
        static EditorDataTests()
        {
            MonoConfig.KeepClientConfiguration();
        }

        private static EditorHost StartServer()
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "editor.json");
            var host = new EditorHost(EditorStore.Load(data), 18124);
            host.Start();
            return host;
        }

        [Fact]
        public void LoginAndCoursewareListGoThroughModelFactory()
        {
            using (StartServer())
            {
                var login = ModelFactory<UserLoginInfoXmlModel>.GetModel(new { account = "teacher1", password = "pass1" });
                Assert.Equal("000000", login.Code);
                Assert.Equal("1001", login.UserLoginModels.Personid);
                // no product is sold: the licence check refuses the signed-in user
                Assert.Empty(login.UserLoginModels.ProductPower);
                string message = null;
                Assert.False(CommMethod.CheckPower(new UserInfo { ProductPower = login.UserLoginModels.ProductPower }, "6", DateTime.Now, "7", "11", ref message));
                Assert.Equal("账号未授权", message);

                var wrong = ModelFactory<UserLoginInfoXmlModel>.GetModel(new { account = "teacher1", password = "bad" });
                Assert.Equal("000005", wrong.Code);
                Assert.Null(wrong.UserLoginModels.Personid);

                var list = ModelFactory<CoursewareInfoXmlModel>.GetModel(new { personid = "1001", currentpage = 1, pagesize = 10 });
                Assert.Equal(new[] { "Lesson one", "Lesson two" }, list.CoursewareModels.Select(m => m.CoursewareName).ToArray());
                Assert.Equal(2, list.CoursewareModels[0].Count);
                Assert.Equal("7|11|ch1", list.CoursewareModels[0].GradeVersionChapter);
            }
        }

        [Fact]
        public void BookshelfTableIsMigratedKeepingItsRows()
        {
            var dbDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB");
            Directory.CreateDirectory(dbDir);
            var db = Path.Combine(dbDir, "Course.db");
            if (File.Exists(db)) File.Delete(db);
            using (var con = new SQLiteConnection("Data Source=" + db))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    // An old shelf: no key column, no UserId and IsNewCheck yet.
                    cmd.CommandText = "CREATE TABLE BookShelf (CourseWareId varchar(68) NOT NULL, GradeId int NOT NULL, VersionId int NOT NULL, Subjectid varchar(12) NOT NULL, CourseWarePath varchar(124) NOT NULL, CourseWareFileType varchar(24) NOT NULL, CourseWareName varchar(124))";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "INSERT INTO BookShelf (CourseWareId, GradeId, VersionId, Subjectid, CourseWarePath, CourseWareFileType, CourseWareName) VALUES (@id, 7, 11, '03', 'b1.pdf', 'pdf', 'Book one')";
                    cmd.Parameters.AddWithValue("@id", "b1");
                    cmd.ExecuteNonQuery();
                }
            }

            Assert.NotNull(BookShelfManage.Instance);

            using (var con = new SQLiteConnection("Data Source=" + db))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "SELECT RowIdPK, CourseWareId, CourseWareName, UserId, IsNewCheck FROM BookShelf";
                    using (var r = cmd.ExecuteReader())
                    {
                        Assert.True(r.Read());
                        Assert.Equal(1L, r.GetInt64(0));
                        Assert.Equal("b1", r.GetString(1));
                        Assert.Equal("Book one", r.GetString(2));
                        Assert.True(r.IsDBNull(3));
                        Assert.False(r.Read());
                    }
                    cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name LIKE 'BookShelf_new_%'";
                    Assert.Equal(0L, (long)cmd.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void AccountProtectionReplyKeepsTheBoundEmailAndPhoneApart()
        {
            var model = new UserQuestionXmlModel();
            model.Init("<root><result><code>000000</code><message>ok</message><email>t1@example.com</email><phonenumber>13800000000</phonenumber></result></root>");
            Assert.Equal("t1@example.com", model.QuestionModel.ProtectEmail);
            Assert.Equal("13800000000", model.QuestionModel.ProtectPhone);
        }

        [Fact]
        public void FailedReaderQueryLeavesTheConnectionUsable()
        {
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB"));
            var orm = new OrmSynchronize();
            Assert.Null(orm.ExecuteDataReader("SELECT * FROM NoSuchTable"));
            // the next call on the same instance opens the connection again
            Assert.Equal(0, orm.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS OrmProbe (Id int)"));
        }
    }
}
