/*
 * Checks that DroidDatabase with DroidPathHelper maps a database name to one SQLite file under the
 * app's files folder. A second connection with the same name sees the rows written by the first,
 * while a different name opens a separate, empty file.
 */
using System.Linq;
using Galnolio.DataAccess.Droid;
using SQLite;
using Xunit;

namespace QuaneTo.Droid.Tests
{
    [Collection("Mvx")]
    public class DroidDatabaseTests : Device
    {
        class Note
        {
            public string Text { get; set; }
        }

        [Fact]
        public void TheSameNameOpensTheSameDatabaseInTheAppsFilesFolder()
        {
            var database = new DroidDatabase(new DroidPathHelper());
            using (var first = database.GetConnection("notes.db3"))
            {
                first.CreateTable<Note>();
                first.Insert(new Note { Text = "kept" });
            }

            using (var again = database.GetConnection("notes.db3"))
            using (var other = database.GetConnection("other.db3"))
            {
                Assert.Equal("kept", again.Table<Note>().Single().Text);
                // GetTableInfo returns no columns for a table that was never created in that file,
                // which shows other.db3 is a separate file.
                Assert.Empty(other.GetTableInfo(nameof(Note)));
                Assert.StartsWith(App.FilesDir.AbsolutePath, again.DatabasePath);
            }
        }
    }
}
