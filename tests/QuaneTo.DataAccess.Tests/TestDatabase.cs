using System;
using System.IO;
using Galnolio.DataAccess;
using QuaneTo.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess.Tests
{
    /// <summary>
    /// Test implementation of IPathHelper: folders under a new temporary folder.
    /// </summary>
    public class TestPathHelper : IPathHelper
    {
        public TestPathHelper()
        {
            var root = Path.Combine(Path.GetTempPath(), "quaneto-tests-" + Guid.NewGuid().ToString("N"));
            DatabaseDirectory = Directory.CreateDirectory(Path.Combine(root, "db")).FullName;
            TemporaryDirectory = Directory.CreateDirectory(Path.Combine(root, "tmp")).FullName;
            Root = root;
        }

        public string Root { get; }

        public string DatabaseDirectory { get; }

        public string TemporaryDirectory { get; }
    }

    /// <summary>
    /// Test implementation of IDatabase: a SQLite file in the path helper's database folder.
    /// </summary>
    public class TestDatabase : IDatabase
    {
        private readonly IPathHelper pathHelper;

        public TestDatabase(IPathHelper pathHelper)
        {
            this.pathHelper = pathHelper;
        }

        public SQLiteConnection GetConnection(string name)
        {
            return new SQLiteConnection(Path.Combine(pathHelper.DatabaseDirectory, name));
        }
    }

    /// <summary>
    /// A fresh database per test, with the tables the app creates at its start.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        private readonly TestPathHelper pathHelper = new TestPathHelper();

        protected DatabaseTest()
        {
            Connection = new TestDatabase(pathHelper).GetConnection("quaneto.db3");
            new DataDbRepository(Connection).CreateTable(true);
        }

        protected SQLiteConnection Connection { get; }

        public void Dispose()
        {
            Connection.Close();
            Directory.Delete(pathHelper.Root, true);
        }
    }
}
