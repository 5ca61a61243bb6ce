using System;
using System.Data.SQLite;
using System.IO;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using Xunit;

namespace EditorBase.Tests
{
    public class SQLiteHelperTests : IDisposable
    {
        private readonly string dbPath = Path.Combine(Path.GetTempPath(), "editorbase_" + Guid.NewGuid().ToString("N") + ".db");
        private string Conn { get { return "Data Source=" + dbPath; } }

        public SQLiteHelperTests()
        {
            SQLiteHelper.ExecuteNonQuery(Conn, "CREATE TABLE Book (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL)");
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            File.Delete(dbPath);
        }

        [Fact]
        public void StoresAndReadsRowsInTheFile()
        {
            Assert.Equal(1, SQLiteHelper.ExecuteNonQuery(Conn, "INSERT INTO Book (Name) VALUES (@name)", new SQLiteParameter("@name", "语文")));
            Assert.Equal(1, SQLiteHelper.ExecuteNonQuery(Conn, "INSERT INTO Book (Name) VALUES (@name)", new SQLiteParameter("@name", "Math")));

            Assert.Equal(2L, SQLiteHelper.ExecuteScalar(Conn, "SELECT COUNT(*) FROM Book"));
            var table = SQLiteHelper.ExecuteDataTable(Conn, "SELECT Name FROM Book WHERE Name = @name", new SQLiteParameter("@name", "语文"));
            Assert.Single(table.Rows);
            Assert.Equal("语文", table.Rows[0]["Name"]);
            using (var reader = SQLiteHelper.ExecuteReader(Conn, "SELECT Name FROM Book ORDER BY Id"))
            {
                Assert.True(reader.Read());
                Assert.Equal("语文", reader.GetString(0));
            }
        }

        [Fact]
        public void TransactionSumsRowsAndRollsBackWholeOnAFailedStatement()
        {
            Assert.Equal(3, SQLiteHelper.ExecuteNonQueryByTransaction(Conn, new[]
            {
                "INSERT INTO Book (Name) VALUES ('a')",
                "INSERT INTO Book (Name) VALUES ('b')",
                "UPDATE Book SET Name = 'c' WHERE Name = 'a'"
            }));

            Assert.Equal(0, SQLiteHelper.ExecuteNonQueryByTransaction(Conn, new[]
            {
                "INSERT INTO Book (Name) VALUES ('d')",
                "INSERT INTO Book (Name) VALUES (NULL)"
            }));
            Assert.Equal(2L, SQLiteHelper.ExecuteScalar(Conn, "SELECT COUNT(*) FROM Book"));
        }

        [Fact]
        public void DatasetOnTheCallersConnectionLeavesItOpenForItsTransaction()
        {
            using (var connection = new SQLiteConnection(Conn))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    SQLiteHelper.ExecuteNonQuery(connection, "INSERT INTO Book (Name) VALUES ('a')");
                    var ds = SQLiteHelper.ExecuteDataset(connection, "SELECT Name FROM Book");
                    Assert.Single(ds.Tables[0].Rows);

                    SQLiteHelper.ExecuteNonQuery(connection, "INSERT INTO Book (Name) VALUES ('b')");
                    transaction.Commit();
                }
            }
            Assert.Equal(2L, SQLiteHelper.ExecuteScalar(Conn, "SELECT COUNT(*) FROM Book"));
        }
    }
}
