using System.IO;
using SQLite;

namespace Galnolio.DataAccess.Droid
{
    /// <summary>
    /// The app's SQLite databases, one file per name in the path helper's database folder, so the
    /// same name always opens the same database. Connections behave as Android's SQLite: dates are
    /// stored as text, which SQLite's date() reads, and double-quoted string literals are accepted.
    /// </summary>
    public class DroidDatabase : IDatabase
    {
        private readonly IPathHelper pathHelper;

        public DroidDatabase(IPathHelper pathHelper)
        {
            this.pathHelper = pathHelper;
        }

        public SQLiteConnection GetConnection(string name)
        {
            var connection = new SQLiteConnection(Path.Combine(pathHelper.DatabaseDirectory, name), storeDateTimeAsTicks: false);
            SQLitePCL.raw.sqlite3_db_config(connection.Handle, SQLitePCL.raw.SQLITE_DBCONFIG_DQS_DML, 1, out int enabled);
            return connection;
        }
    }
}
