/*
 * Keeps the local Organisation table: it lists organisations, tracks the single selected one,
 * records when each kind of data was last fetched and decides whether a new fetch is due. Every
 * method takes Constants.DbLock, does its SQLite work synchronously and releases the lock in
 * finally. The methods returning Task wrap an already computed result with Task.FromResult, so
 * awaiting them never waits. Timestamps are stored as tick counts, written by
 * SaveOrganisationLastUpdate and compared with a given date by the Is...Needed methods.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    public class OrganizationDbRepository : BaseDbRepository<Organisation>
    {
        /// <summary>
        /// Negative so that AddHours moves the comparison date back: with date 12:00 the threshold
        /// becomes 10:00, so a row updated at 11:00 needs no fetch and one updated at 09:30 does.
        /// </summary>
        private readonly int masterDataUpdateDelayHours = -2;

        public OrganizationDbRepository(SQLite.SQLiteConnection connection)
            : base(connection)
        {
        }

        public Task<List<Organisation>> GetOrganizations()
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Sorted by OrganisationName in the query, and the list is built while the lock is
                // held.
                return Task.FromResult(this.Connection.Table<Organisation>().OrderBy(x => x.OrganisationName).ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void ChangeSelectedOrganization(long id)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Clearing every Selected flag before setting one keeps at most one organisation
                // selected; if id matches no row, none remains selected.
                var queryForNoSelectedOrganizations = string.Format($"UPDATE Organisation SET Selected = 0");
                this.Connection.Query<Organisation>(queryForNoSelectedOrganizations);

                var query = string.Format($"UPDATE Organisation SET Selected = 1 Where OrganisationId = {id}");
                this.Connection.Query<Organisation>(query);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<Organisation> GetOrganization()
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Returns the first row marked Selected, or null when no row is.
                return Task.FromResult(this.Connection.Table<Organisation>()?.FirstOrDefault(x => x.Selected));
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public void SaveOrganisationLastUpdate(long id, DateTime date, LastUpdateType lastUpdateType)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Each LastUpdateType value writes its own column; any other value changes
                // nothing.
                if (lastUpdateType == LastUpdateType.all)
                {
                    // The date is converted to UTC first, so a local time and its UTC equivalent
                    // store the same ticks.
                    var query = string.Format($"UPDATE Organisation SET LastUpdate = '{date.ToUniversalTime().Ticks}' Where OrganisationId = {id}");
                    Connection.Query<Organisation>(query);
                }
                else if (lastUpdateType == LastUpdateType.requiredProcessSettings)
                {
                    var query = string.Format($"UPDATE Organisation SET LastUpdateRequiredProcessSettings = '{date.ToUniversalTime().Ticks}' Where OrganisationId = {id}");
                    Connection.Query<Organisation>(query);
                }
                else if (lastUpdateType == LastUpdateType.purchaseOrder)
                {
                    var query = string.Format($"UPDATE Organisation SET LastPurchaseOrderUpdate = '{date.ToUniversalTime().Ticks}' Where OrganisationId = {id}");
                    Connection.Query<Organisation>(query);
                }
                else if (lastUpdateType == LastUpdateType.despatchAdvice)
                {
                    var query = string.Format($"UPDATE Organisation SET LastDespatchAdviceUpdate = '{date.ToUniversalTime().Ticks}' Where OrganisationId = {id}");
                    Connection.Query<Organisation>(query);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<bool> IsFetchDataNeeded(long id, DateTime date)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var organization = this.Connection.Table<Organisation>().FirstOrDefault(x => x.OrganisationId == id);

                // True when the row exists with no LastUpdate, or when LastUpdate is below
                // date.Ticks; for example, a LastUpdate one tick before date gives true and an
                // equal value gives false.
                return organization != null && organization.LastUpdate == null || organization.LastUpdate < date.Ticks ?
                    Task.FromResult(true) :
                    Task.FromResult(false);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<bool> IsPurchaseOrderFetchNeeded(long id, DateTime date)
        {
            try
            {
                Constants.DbLock.WaitOne();

                //Force work-around because the server and api record PurchaseOrder backlog times are out-of-sync.
                //The potential issue: The device updates before server has had time to update/write the data for some reason.

                var organization = this.Connection.Table<Organisation>().FirstOrDefault(x => x.OrganisationId == id);

                // Same test as IsFetchDataNeeded, but against LastPurchaseOrderUpdate, with date
                // moved back by masterDataUpdateDelayHours.
                return organization != null && organization.LastPurchaseOrderUpdate == null || organization.LastPurchaseOrderUpdate < date.AddHours(masterDataUpdateDelayHours).Ticks ?
                    Task.FromResult(true) :
                    Task.FromResult(false);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<bool> IsDespatchAdviceFetchNeeded(long id, DateTime date)
        {
            try
            {
                Constants.DbLock.WaitOne();

                //Force work-around because the server and api record DespatchAdvice backlog times are out-of-sync.
                //The potential issue: The device updates before server has had time to update/write the data for some reason.

                var organization = this.Connection.Table<Organisation>().FirstOrDefault(x => x.OrganisationId == id);

                // Same test as the purchase order check, applied to LastDespatchAdviceUpdate.
                return organization != null && organization.LastDespatchAdviceUpdate == null || organization.LastDespatchAdviceUpdate < date.AddHours(masterDataUpdateDelayHours).Ticks ?
                    Task.FromResult(true) :
                    Task.FromResult(false);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<bool> IsFetchRequiredProcessSettingsNeeded(long id, DateTime date)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var organization = this.Connection.Table<Organisation>().FirstOrDefault(x => x.OrganisationId == id);

                // Compares LastUpdateRequiredProcessSettings with date.Ticks directly, with no
                // delay applied.
                return organization != null && organization.LastUpdateRequiredProcessSettings == null || organization.LastUpdateRequiredProcessSettings < date.Ticks ?
                    Task.FromResult(true) :
                    Task.FromResult(false);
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

                // Counts every organisation row, whether selected or not.
                return this.Connection.Table<Organisation>().Count();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

    }
}
