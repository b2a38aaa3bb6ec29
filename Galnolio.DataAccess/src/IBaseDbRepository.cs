/*
 * Synchronous repository contract that BaseDbRepository implements; the BaseEntity constraint
 * gives implementations a PrimaryKey to address rows, and ReplaceData and Cleanup report success
 * as a bool.
 */
namespace Galnolio.DataAccess
{
    using System.Collections.Generic;

    public interface IBaseDbRepository<T> where T : BaseEntity
    {
        bool ReplaceData(IEnumerable<T> entities);

        void Persist(T item);

        void Persist(List<T> items);

        void Insert(T item);

        void Insert(List<T> items);

        void Update(T item);

        void Update(List<T> items);

        void Delete(T item);

        void Delete(List<T> items);

        bool Exists(T item);

        bool Cleanup();
    }
}
