using System.IO;
using SQLite;

namespace Galnolio.DataAccess.Droid
{
    /// <summary>
    /// The app's SQLite databases, one file per name in the path helper's database folder, so the
    /// same name always opens the same database.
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
            return new SQLiteConnection(Path.Combine(pathHelper.DatabaseDirectory, name));
        }
    }
}
