/*
 * Generic SQLite repository that wraps each read or write on the injected connection in the shared
 * static lock, so calls through repositories of any entity type run one at a time. Exists and
 * Delete address rows through the entity's PrimaryKey. ReplaceData and Cleanup report failure as
 * false, while the other writes let exceptions from the connection reach the caller.
 */
using SQLite;

namespace Galnolio.DataAccess
{
    using System;
    using System.Collections.Generic;

    public class BaseDbRepository<T> : BaseDatabaseLock, IBaseDbRepository<T> where T : BaseEntity, new()
    {
        protected SQLiteConnection Connection { get; private set; }

        public BaseDbRepository(SQLiteConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        ///     Replaces all data in the repository.
        /// </summary>
        /// <param name="entities">The collection of entities to replace all local entities.</param>
        /// <returns>Whether all data was replaced.</returns>
        public virtual bool ReplaceData(IEnumerable<T> entities)
        {
            // The outer catch turns any failure, including the rethrown one below, into a false
            // result.
            try
            {
                lock (DatabaseLock)
                {
                    // Delete and insert share one transaction, so a failed insert leaves the old
                    // rows in place rather than an empty table.
                    Connection.BeginTransaction();
                    try
                    {
                        Connection.DeleteAll<T>();
                        Connection.InsertAll(entities);
                        Connection.Commit();
                    }
                    catch (Exception)
                    {
                        // Rollback undoes the DeleteAll; rethrowing sends control to the outer
                        // catch, which returns false.
                        Connection.Rollback();
                        throw;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///     Persist a entity. Will insert or if the entity exists replace it.
        /// </summary>
        public virtual void Persist(T entity)
        {
            lock (DatabaseLock)
            {
                Connection.InsertOrReplace(entity);
            }
        }

        /// <summary>
        /// Each entity is inserted or replaced separately under a single lock hold without a
        /// transaction, so an exception midway keeps the rows already written.
        /// </summary>
        public virtual void Persist(List<T> entities)
        {
            lock (DatabaseLock)
            {
                foreach (var entity in entities)
                {
                    Connection.InsertOrReplace(entity, typeof(T));
                }
            }
        }

        public virtual void Insert(T entity)
        {
            lock (DatabaseLock)
            {
                Connection.Insert(entity);
            }
        }

        public virtual void Insert(List<T> entities)
        {
            lock (DatabaseLock)
            {
                Connection.InsertAll(entities);
            }
        }

        public void Update(T entity)
        {
            lock (DatabaseLock)
            {
                Connection.Update(entity);
            }
        }

        public void Update(List<T> entities)
        {
            lock (DatabaseLock)
            {
                Connection.UpdateAll(entities);
            }
        }

        public virtual void Delete(T entity)
        {
            // A missing row makes Delete a no-op; the existence check takes and releases the lock
            // before the delete takes it again.
            if (Exists(entity))
            {
                lock (DatabaseLock)
                {
                    Connection.Delete<T>(entity.PrimaryKey);
                }
            }
        }

        /// <summary>
        /// Each entity goes through the single-entity Delete, so each costs a lookup plus a delete,
        /// with no enclosing transaction.
        /// </summary>
        public virtual void Delete(List<T> entities)
        {
            foreach (var entity in entities)
            {
                Delete(entity);
            }
        }

        public bool Exists(T entity)
        {
            // Any exception from the key lookup is reported as not existing rather than thrown.
            try
            {
                lock (DatabaseLock)
                {
                       return Connection.Get<T>(entity.PrimaryKey) != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes all the data.
        /// </summary>
        public virtual bool Cleanup()
        {
            try
            {
                lock (DatabaseLock)
                {
                    Connection.DeleteAll<T>();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
