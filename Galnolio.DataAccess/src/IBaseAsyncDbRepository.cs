/*
 * Task-returning counterpart of the synchronous repository contract, without ReplaceData, adding
 * WithChildren variants of persist, insert and update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnolio.DataAccess
{
    public interface IBaseAsyncDbRepository<T> where T : BaseEntity
    {
        Task Persist(T item);

        Task Persist(List<T> items);

        Task Insert(T item);

        Task Insert(List<T> items);

        Task Update(T item);

        Task Update(List<T> items);

        Task Delete(T item);

        Task Delete(List<T> items);

        /// <summary>
        /// Exists and Cleanup keep their bool results, wrapped in a task.
        /// </summary>
        Task<bool> Exists(T item);

        Task<bool> Cleanup();

        Task PersistWithChildren(T item);

        Task PersistWithChildren(List<T> items);

        Task InsertWithChildren(T item);

        Task InsertWithChildren(List<T> items);

        Task UpdateWithChildren(T item);

        Task UpdateWithChildren(List<T> items);
    }
}
