/*
 * Stores and deletes Entry rows in SQLite, keyed either by a string Guid or by question, location,
 * object, control and category IDs. Every method holds Constants.DbLock for all of its database
 * work and releases it in a finally block, so callers on different threads take turns on the
 * shared connection. The Task-returning reads run synchronously and wrap the finished result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
	public class EntryRepository : BaseDbRepository<Entry>, IEntryRepository
	{
		public EntryRepository(SQLiteConnection connection) : base(connection)
		{
		}

		public Task<Entry> GetEntry(string entryGuid)
		{
			try
			{
				Constants.DbLock.WaitOne();
				return Task.FromResult(Connection.Table<Entry>().Where(x => x.Guid == entryGuid).FirstOrDefault());
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}

		public Task<List<Entry>> GetEntries(long questionId, long locationId, long objectId, long controlId, long categoryId)
		{
			try
			{
				Constants.DbLock.WaitOne();
				return Task.FromResult(Connection.Table<Entry>().Where(x => x.QuestionId == questionId && x.LocationId == locationId && x.ObjectId == objectId && x.ControlId == controlId && x.CategoryId == categoryId).ToList());
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}

		/// <summary>
		/// Each entry without a Guid gets a new one, then its Id decides the write: 0 inserts and
		/// any other value updates the row with that Id. The lock is held across the whole list,
		/// and an exception on one item leaves the earlier items already written.
		/// </summary>
		public void SaveEntries(List<Entry> entries)
		{
			try
			{
				Constants.DbLock.WaitOne();
				foreach (var item in entries)
				{
					if (item.Guid == null)
					{
						item.Guid = Guid.NewGuid().ToString();
					}

					if (item.Id != 0)
					{
						Connection.Update(item);
					}
					else
					{
						Connection.Insert(item);
					}
				}
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}

		public void SaveEntry(Entry entry)
		{
			try
			{
				Constants.DbLock.WaitOne();
				if (entry.Guid == null)
				{
					entry.Guid = Guid.NewGuid().ToString();
				}

				if (entry.Id != 0)
				{
					Connection.Update(entry);
				}
				else
				{
					Connection.Insert(entry);
				}
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}

		public void ClearEntries(long questionId, long locationId, long objectId, long controlId)
		{
			try
			{
				Constants.DbLock.WaitOne();
				// Unlike the overload below, this one ignores CategoryId and deletes matching
				// entries in every category; Query is used only to run the DELETE.
				var deleteQuery = "DELETE FROM Entry WHERE QuestionId = ? AND LocationId = ? AND " +
					"ObjectId = ? AND ControlId = ?";
				Connection.Query<Entry>(deleteQuery, questionId, locationId, objectId, controlId);
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}

		public void ClearEntries(long questionId, long locationId, long objectId, long controlId, long categoryId)
		{
			try
			{
				Constants.DbLock.WaitOne();
				var deleteQuery = "DELETE FROM Entry WHERE QuestionId = ? AND LocationId = ? AND " +
					"ObjectId = ? AND ControlId = ? AND CategoryId = ?";
				Connection.Query<Entry>(deleteQuery, questionId, locationId, objectId, controlId, categoryId);
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}

		public void ClearEntry(string entryGuid)
		{
			try
			{
				Constants.DbLock.WaitOne();
				var deleteQuery = "DELETE FROM Entry WHERE Guid = ?";
				Connection.Query<Entry>(deleteQuery, entryGuid);
			}
			finally
			{
				Constants.DbLock.Release();
			}
		}
	}
}
