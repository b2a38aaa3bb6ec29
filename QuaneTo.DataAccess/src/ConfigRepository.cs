/*
 * Reads named settings out of the local Config table. Every method takes the shared
 * Constants.DbLock, loads the whole Config table into memory, filters it with LINQ by the Name
 * column, and returns the outcome wrapped in an already completed Task. The lock is released in a
 * finally block, so a failing query does not leave it held. Most methods return every row whose
 * Name equals one fixed key. GetRelatedIssues also inspects each row's stored value, and the last
 * two methods reduce a single row to a bool or to a list of order types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnolio.DataAccess;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Works through the Connection inherited from BaseDbRepository&lt;Config&gt; and keeps no
    /// state of its own, so its only coordination with other repositories is through
    /// Constants.DbLock.
    /// </summary>
    public class ConfigRepository : BaseDbRepository<Config>
    {
        public ConfigRepository(SQLiteConnection connection) : base(connection)
        {}

        /// <summary>
        /// Keeps only rows named RelatedIssue whose value, read as a RelatedIssueValue, has a From
        /// whose LoqId equals loqId. For loqId 7, a RelatedIssue row with From.LoqId 7 is kept,
        /// while one with From.LoqId 8, with no From, or with a null value is dropped without
        /// throwing.
        /// </summary>
        public Task<List<Config>> GetRelatedIssues(long loqId)
        {
            try
            {
                // WaitOne blocks the calling thread until the lock is free, and the matching
                // Release in finally runs whether the query returns or throws.
                Constants.DbLock.WaitOne();
                // The table is materialised with ToList before Where, so the filter runs in memory
                // over every row, and this lets the lambda call GetValue on each Config.
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x =>
                {
                    // The name check comes first, so GetValue is only called on rows expected to
                    // hold a RelatedIssueValue.
                    if (x.Name == "RelatedIssue")
                    {
                        var val = x.GetValue<RelatedIssueValue>();
                        if (val?.From != null)
                        {
                            return val.From.LoqId == loqId;
                        }
                    }

                    return false;
                }).ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns all rows named BufferScanner, compared exactly and case-sensitively. With no
        /// match the list is empty, not null, and the methods below follow the same pattern, each
        /// with its own key.
        /// </summary>
        public Task<List<Config>> GetBufferScannerConfig()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "BufferScanner").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetBestBeforeDate()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "BestBeforeDate").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetScanTriggerType()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "ScanTriggerType").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetGoodsReceiptFromPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "GoodsReceiptFromPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetOrderCloseFromPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "OrderCloseFromPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetGoodsReceiptLineFromPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "GoodsReceiptLineFromPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetFilterOutPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "FilterOutPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetIssueCreationFromPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "IssueCreationFromPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// The key matched here is ConfirmDesAdvFromPO, which differs from the method name, so a
        /// row saved under a spelled-out form would not be found.
        /// </summary>
        public Task<List<Config>> GetConfirmDespatchAdviceFromPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "ConfirmDesAdvFromPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetConfirmFromPO()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "ConfirmFromPO").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Matches the key EnableMenuItems, not MenuItems.
        /// </summary>
        public Task<List<Config>> GetMenuItems()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "EnableMenuItems").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Matches the key EnableTabs.
        /// </summary>
        public Task<List<Config>> GetTabs()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "EnableTabs").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetDependentCategories()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "DependentCategories").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetBranding()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "Branding").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Header and detail data line settings for PO and DesAdv are kept under four separate
        /// keys, each read by its own method here.
        /// </summary>
        public Task<List<Config>> GetPOHeaderDataLines()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "POHeaderDataLines").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetPODetailDataLines()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "PODetailDataLines").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetDefaultScanType()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "DefaultScanType").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// These DesAdv keys differ from their PO counterparts only by suffix, so mixing up FromPO
        /// and FromDesAdv returns an empty list instead of failing.
        /// </summary>
        public Task<List<Config>> GetGoodsReceiptFromDesAdv()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "GoodsReceiptFromDesAdv").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetConfirmFromDesAdv()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "ConfirmFromDesAdv").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetIssueCreationFromDesAdv()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "IssueCreationFromDesAdv").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetDesAdvHeaderDataLines()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "DesAdvHeaderDataLines").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetDesAdvDetailDataLines()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "DesAdvDetailDataLines").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        public Task<List<Config>> GetClearOutdatedTemporary()
        {
            try
            {
                Constants.DbLock.WaitOne();
                return Task.FromResult(Connection.Table<Config>().ToList().Where(x => x.Name == "ClearOutdatedTemporary").ToList());
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Reduces the setting to one flag. FirstOrDefault takes the first SearchProduct row in
        /// table order, and the result is true only when that row reads as a BooleanEnabledModel
        /// whose Enabled is non-null and true. A missing row, a null value, a null Enabled or a
        /// false Enabled all give false, and any later duplicate rows are never looked at.
        /// </summary>
        public Task<bool> GetIsSearchProductConfig()
        {
            try
            {
                Constants.DbLock.WaitOne();
                var config = Connection.Table<Config>().ToList().FirstOrDefault(x => x.Name == "SearchProduct");
                if (config != null)
                {
                    var val = config.GetValue<BooleanEnabledModel>();
                    if (val != null)
                    {
                        if (val.Enabled != null)
                        {
                            if (val.Enabled.Value)
                            {
                                return Task.FromResult(true);
                            }
                        }
                    }
                }

                return Task.FromResult(false);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns the Results list from the first OrderTypes row, but only when it holds at least
        /// one entry. A missing row, a null value, null Results or an empty Results list all yield
        /// null rather than an empty list, so callers must check for null.
        /// </summary>
        public Task<List<OrderType>> GetOrderTypesConfig()
        {
            try
            {
                Constants.DbLock.WaitOne();
                var config = Connection.Table<Config>().ToList().FirstOrDefault(x => x.Name == "OrderTypes");
                if (config != null)
                {
                    var val = config.GetValue<OrderTypes>();
                    if (val != null)
                    {
                        if (val.Results != null)
                        {
                            if (val.Results.Any())
                            {
                                // The Results list itself is returned, so callers receive the same
                                // list object held by the value read from the row.
                                return Task.FromResult(val.Results);
                            }
                        }
                    }
                }

                // The explicit type argument is needed because a bare null gives FromResult
                // nothing to infer its type from.
                return Task.FromResult<List<OrderType>>(null);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
