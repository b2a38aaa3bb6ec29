/*
 * Hands out a SQLite connection selected by a name string.
 */
namespace Galnolio.DataAccess
{
    using SQLite;

    public interface IDatabase
    {
        SQLiteConnection GetConnection(string name);
    }
}
