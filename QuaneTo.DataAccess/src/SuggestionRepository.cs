/*
 * Gives Suggestion rows the SQLite data access of BaseDbRepository, adding no members of its own.
 */
using SQLite;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class SuggestionRepository : BaseDbRepository<Suggestion>
    {
        public SuggestionRepository(SQLiteConnection connection)
            : base(connection)
        {
        }
    }
}
