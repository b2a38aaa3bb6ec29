/*
 * Stores app settings as key-value rows in SQLite and reports which known keys are missing. Every
 * method holds Constants.DbLock, taken with WaitOne and given back with Release in a finally, so
 * these calls run one at a time across threads. GetSettingsValue also takes the shared
 * BaseDatabaseLock around its query.
 */
using Galnolio.DataAccess;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.DataAccess
{
    public class SettingsDbRepositoy : BaseDbRepository<Settings>, ISettingsRepository
    {
        public SettingsDbRepositoy(SQLiteConnection con)
            : base(con)
        {
        }

        public string GetSettingsValue(string key)
        {
            try
            {
                Constants.DbLock.WaitOne();
                Settings settings;
                lock (BaseDatabaseLock.DatabaseLock)
                {
                    settings = this.Connection.Table<Settings>().Where(x => x.Key == key).FirstOrDefault();
                }
                // Returns null when no row has the key, and also when the row's value is null.
                return settings?.Value;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void SaveSettings(string key, string value)
        {
            try
            {
                Constants.DbLock.WaitOne();
                this.Persist(new Settings() { Key = key, Value = value });
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void Clean(string[] forCleanKey)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Matching rows are loaded first and then deleted one by one. Listed keys with no
                // row are ignored.
                var dbList = this.Connection.Table<Settings>().Where(x => forCleanKey.Contains(x.Key)).ToList();
                foreach (var item in dbList)
                {
                    this.Connection.Delete(item);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void CleanExept(params string[] notForCleanKey)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Deletes every row whose key is not listed, so calling it with no arguments
                // empties the table.
                var dbList = this.Connection.Table<Settings>().Where(x => !notForCleanKey.Contains(x.Key)).ToList();
                foreach (var item in dbList)
                {
                    this.Connection.Delete(item);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public List<string> GetDBMissingKeys()
        {
            try
            {
                Constants.DbLock.WaitOne();
                // The known keys are the names of the SettingsKeys members, and a key counts as
                // present only if its row has a non-empty value. For example, with members A, B
                // and C and rows A="1" and B="", the result is B and C.
                var allKeyList = System.Enum.GetValues(typeof(SettingsKeys)).Cast<SettingsKeys>().ToList().Select(x => x.ToString());
                var dbKeyList = this.Connection.Table<Settings>().ToList().Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Key).ToList();
                return allKeyList.Except(dbKeyList).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public int GetDBCount()
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Counts all rows, including ones whose value is empty.
                return this.Connection.Table<Settings>().Count();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
