/*
 * Reads and writes Fingerprint rows on the shared SQLite connection, holding Constants.DbLock
 * around each call and releasing it in finally.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class FingerprintDbRepository : BaseDbRepository<Fingerprint>
    {
        public FingerprintDbRepository(SQLite.SQLiteConnection connection)
            : base(connection)
        {

        }

        public Fingerprint Get(string userId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // The row is fetched before finally releases the lock; the result is null when no
                // row has this UserId.
                return this.Connection.Table<Fingerprint>().FirstOrDefault(x => x.UserId == userId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public List<Fingerprint> GetAll()
        {
            try
            {
                Constants.DbLock.WaitOne();

                // ToList materialises every row while the lock is still held.
                return this.Connection.Table<Fingerprint>().ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void Register(Fingerprint fingerprint)
        {
            try
            {
                Constants.DbLock.WaitOne();

                this.Connection.Insert(fingerprint);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void Remove(string userId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // The ? placeholder passes userId as a bound parameter, and every row with that
                // UserId is deleted.
                this.Connection.Query<Fingerprint>("DELETE FROM Fingerprint WHERE UserId = ?", userId);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
