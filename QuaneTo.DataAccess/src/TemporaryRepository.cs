/*
 * Manages Temporary rows and the TransactionFile, TransactionCategory and GridCategories rows
 * linked to them through ParentGuid with IsTemporary set. SaveTemporary writes a Temporary and
 * re-inserts its child rows inside one transaction. The GetTemporaries readers rebuild each
 * Temporary with its files, categories and per-category grid record. The clear methods pick
 * Temporary rows by location, control, object, question or lock state, then delete their temporary
 * children first and the parents last. ClearOutdatedTemporary sweeps orphaned GRID temporaries and
 * child rows whose parent guid matches no Temporary or Transaction. Each method body runs while
 * holding Constants.DbLock, released in finally, so these calls are serialized with other code
 * taking that lock.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Galnolio.DataAccess;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// A Temporary and its children are linked by Guid string. ParentId is written on save, but
    /// every lookup and delete here filters on ParentGuid.
    /// </summary>
    public class TemporaryRepository : BaseDbRepository<Temporary>, ITemporaryRepository
    {
        public TemporaryRepository(SQLiteConnection connection) : base(connection)
        {

        }

        /// <summary>
        /// Works in two steps: it loads the Temporary rows for one object, location and control,
        /// then queries TransactionFile for rows whose ParentGuid is among their guids.
        /// </summary>
        public List<TransactionFile> GetTransactionFiles(long objectId, long locationId, long controlId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var tmps = this.Connection.Table<Temporary>().Where(x => x.ObjectId == objectId && x.LocationId == locationId && controlId == x.ControlId).ToList();

                // Without this early return, an empty guid list would become ('') and match files
                // whose ParentGuid is an empty string.
                if (tmps.Count == 0)
                {
                    return new List<TransactionFile>();
                }

                var tmpGuids = tmps.Select(x => x.Guid).ToList();
                // Builds a SQL literal list. Single quotes inside a guid are doubled so each guid
                // stays one literal, and a null guid becomes '' because string.Join writes null as
                // empty. Example: guids a and b give ('a','b').
                string tmpGuidsStrList = "('" + string.Join("','", tmpGuids.Select(g => g?.Replace("'", "''"))) + "')";

                // Only rows with IsTemporary = 1 are returned; a file sharing the guid but flagged
                // 0 is left out.
                return this.Connection.Query<TransactionFile>(
                    "SELECT * FROM TransactionFile " +
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Clears every Temporary for a location and control across all objects, together with its
        /// temporary child rows. When locked has a value, only rows whose IsLocked equals it are
        /// cleared; null applies no lock filter. The lock filter runs in memory after the table
        /// query.
        /// </summary>
        public void ClearTemporaryForControl(long locationId, long controlId, bool? locked = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var tmps = this.Connection.Table<Temporary>().Where(x => x.LocationId == locationId && controlId == x.ControlId).ToList();

                if (locked.HasValue)
                {
                    tmps = tmps.Where(x => x.IsLocked == locked).ToList();
                }

                // Returning here skips the deletes and keeps the list from collapsing to (''),
                // which would remove child rows with an empty ParentGuid.
                if (tmps.Count == 0)
                {
                    return;
                }

                var tmpGuids = tmps.Select(x => x.Guid).ToList();
                string tmpGuidsStrList = "('" + string.Join("','", tmpGuids.Select(g => g?.Replace("'", "''"))) + "')";

                // Child tables are emptied before the Temporary rows. The guid list is already in
                // memory, and a failure partway leaves the parents in place for a later call to
                // find and clear. Each DELETE runs through Query, and its returned list is
                // discarded.
                this.Connection.Query<TransactionFile>(
                    "DELETE FROM TransactionFile " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<TransactionCategory>(
                    "DELETE FROM TransactionCategory " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<GridCategories>(
                    "DELETE FROM GridCategories " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                // Temporary rows are matched on Guid alone, with no IsTemporary check. They are
                // deleted whether or not any children existed.
                this.Connection.Query<Temporary>(
                    "DELETE FROM Temporary " + 
                    "WHERE Guid IN " + tmpGuidsStrList
                );
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Same sequence as ClearTemporaryForControl, narrowed to one objectId. A Temporary with
        /// the same location and control under another object is kept.
        /// </summary>
        public void ClearTemporaryForObject(long objectId, long locationId, long controlId, bool? locked = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var tmps = this.Connection.Table<Temporary>().Where(x => x.ObjectId == objectId && x.LocationId == locationId && controlId == x.ControlId).ToList();

                if (locked.HasValue)
                {
                    tmps = tmps.Where(x => x.IsLocked == locked).ToList();
                }

                if (tmps.Count == 0)
                {
                    return;
                }

                var tmpGuids = tmps.Select(x => x.Guid).ToList();
                string tmpGuidsStrList = "('" + string.Join("','", tmpGuids.Select(g => g?.Replace("'", "''"))) + "')";

                this.Connection.Query<TransactionFile>(
                    "DELETE FROM TransactionFile " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<TransactionCategory>(
                    "DELETE FROM TransactionCategory " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<GridCategories>(
                    "DELETE FROM GridCategories " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<Temporary>(
                    "DELETE FROM Temporary " + 
                    "WHERE Guid IN " + tmpGuidsStrList
                );
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Narrowest selector: object, location, control and question. The question id is compared
        /// with the Temporary's QuestionsId column.
        /// </summary>
        public void ClearTemporaryForQuestion(long objectId, long locationId, long controlId, long questionId, bool? locked = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var tmps = this.Connection.Table<Temporary>().Where(x => x.ObjectId == objectId && x.LocationId == locationId && controlId == x.ControlId && questionId == x.QuestionsId).ToList();

                if (locked.HasValue)
                {
                    tmps = tmps.Where(x => x.IsLocked == locked).ToList();
                }

                if (tmps.Count == 0)
                {
                    return;
                }

                var tmpGuids = tmps.Select(x => x.Guid).ToList();
                string tmpGuidsStrList = "('" + string.Join("','", tmpGuids.Select(g => g?.Replace("'", "''"))) + "')";

                this.Connection.Query<TransactionFile>(
                    "DELETE FROM TransactionFile " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<TransactionCategory>(
                    "DELETE FROM TransactionCategory " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<GridCategories>(
                    "DELETE FROM GridCategories " + 
                    "WHERE ParentGuid IN " + tmpGuidsStrList + " AND IsTemporary = 1"
                );
                this.Connection.Query<Temporary>(
                    "DELETE FROM Temporary " + 
                    "WHERE Guid IN " + tmpGuidsStrList
                );
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Clears one Temporary and its temporary children by guid, using bound ? parameters, so no
        /// literal list is built. An unknown guid deletes nothing. A null guid also matches
        /// nothing, because "= NULL" is never true in SQL.
        /// </summary>
        public void ClearTemporary(String guid)
        {
            try
            {
                Constants.DbLock.WaitOne();

                this.Connection.Query<TransactionFile>(
                    "DELETE FROM TransactionFile " + 
                    "WHERE ParentGuid = ? AND IsTemporary = 1", guid
                );
                this.Connection.Query<TransactionCategory>(
                    "DELETE FROM TransactionCategory " + 
                    "WHERE ParentGuid = ? AND IsTemporary = 1", guid
                );
                this.Connection.Query<GridCategories>(
                    "DELETE FROM GridCategories " + 
                    "WHERE ParentGuid = ? AND IsTemporary = 1", guid
                );
                this.Connection.Query<Temporary>(
                    "DELETE FROM Temporary " + 
                    "WHERE Guid = ?", guid
                );
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Runs its cleanup passes in a fixed order and adds one log line for each pass that
        /// removed something. The log goes to loggerAction at the end. On failure it goes out
        /// together with the exception message, and the exception is not rethrown.
        /// </summary>
        public void ClearOutdatedTemporary(Action<String> loggerAction = null)
        {
            string logString = String.Empty;

            try
            {
                Constants.DbLock.WaitOne();

                List<Temporary> grids = this.Connection.Table<Temporary>()
                    .Where(x => x.QuestionType == "GRID").ToList();

                List<Entry> entries = this.Connection.Table<Entry>().ToList();

                List<string> entriesGuids = entries?.Select(x => x.Guid).ToList();
                // Keeps only GRID temporaries whose Guid is not an Entry's Guid. When the Entry
                // table is empty the filter is skipped, so every GRID temporary is then deleted.
                if (entriesGuids != null && entriesGuids.Any())
                {
                    grids = grids.Where(x => !entriesGuids.Contains(x.Guid)).ToList();
                }

                if (grids.Any())
                {
                    // Distinct keeps duplicates out of the IN list and out of the logged count.
                    var tmpGuids = grids.Select(x => x.Guid).Distinct().ToList();
                    string tmpGuidsStrList = "('" + string.Join("','", tmpGuids.Select(g => g?.Replace("'", "''"))) + "')";

                    logString += String.Format("Temporary Grid without Entries Count = {0} Guids = {1}\n",
                        tmpGuids.Count, tmpGuidsStrList);

                    this.Connection.Query<Temporary>(
                        "DELETE FROM Temporary WHERE Guid IN " +
                        tmpGuidsStrList
                    );
                }

                // Temporary is re-read after the GRID delete, so the keep-list holds only
                // temporaries that survived it, plus every Transaction guid.
                var validtmpGuids = new List<string>();

                grids = this.Connection.Table<Temporary>().ToList();
                if (grids != null && grids.Any())
                {
                    validtmpGuids.AddRange(grids.Select(x => x.Guid).ToList());
                }

                var transactions = this.Connection.Table<Transaction>().ToList();
                if (transactions != null && transactions.Any())
                {
                    validtmpGuids.AddRange(transactions.Select(x => x.Guid).ToList());
                }

                // When there are guids to keep, child rows with any other ParentGuid are counted,
                // logged and deleted. The logged Guids are the kept list, not the deleted ones.
                // Rows with a NULL ParentGuid are untouched here because NULL NOT IN (...) is not
                // true in SQL; the later passes remove them.
                if (validtmpGuids.Any())
                {
                    validtmpGuids = validtmpGuids.Distinct().ToList();
                    string tmpGuidsStrList = "('" + string.Join("','", validtmpGuids.Select(g => g?.Replace("'", "''"))) + "')";

                    // Each table is read first only to decide whether to log and delete; an empty
                    // result skips its DELETE.
                    List<TransactionFile> files = this.Connection.Query<TransactionFile>(
                        "SELECT * FROM TransactionFile WHERE ParentGuid NOT IN " + tmpGuidsStrList);
                    if (files != null && files.Count > 0)
                    {
                        logString += String.Format("TransactionFile without Transaction Count = {0} Guids = {1}\n",
                            files.Count, tmpGuidsStrList);

                        this.Connection.Query<TransactionFile>(
                            "DELETE FROM TransactionFile " + "WHERE ParentGuid NOT IN " + tmpGuidsStrList);
                    }

                    List<TransactionCategory> categories = this.Connection.Query<TransactionCategory>(
                        "SELECT * FROM TransactionCategory " + "WHERE ParentGuid NOT IN " + tmpGuidsStrList);
                    if (categories != null && categories.Count > 0)
                    {
                        logString += String.Format("TransactionCategory without Transaction Count = {0} Guids = {1}\n",
                            categories.Count, tmpGuidsStrList);

                        this.Connection.Query<TransactionCategory>(
                            "DELETE FROM TransactionCategory WHERE ParentGuid NOT IN " + tmpGuidsStrList);
                    }

                    List<GridCategories> gridCategories = this.Connection.Query<GridCategories>(
                        "SELECT * FROM GridCategories " + "WHERE ParentGuid NOT IN " + tmpGuidsStrList);
                    if (gridCategories != null && gridCategories.Count > 0)
                    {
                        logString += String.Format("GridCategories without Transaction Count = {0} Guids = {1}\n",
                            gridCategories.Count, tmpGuidsStrList);

                        this.Connection.Query<GridCategories>(
                            "DELETE FROM GridCategories " + "WHERE ParentGuid NOT IN " + tmpGuidsStrList);
                    }
                }
                else
                {
                    // No Temporary and no Transaction rows exist, so every child row counts as
                    // orphaned and each of the three tables is emptied completely.
                    List<TransactionFile> files = this.Connection.Table<TransactionFile>().ToList();
                    if (files != null && files.Any())
                    {
                        logString += String.Format("TransactionFile without Transaction Count = {0}\n", files.Count);

                        this.Connection.Query<TransactionFile>("DELETE FROM TransactionFile");
                    }

                    List<TransactionCategory> categories = this.Connection.Table<TransactionCategory>().ToList();
                    if (categories != null && categories.Any())
                    {
                        logString += String.Format("TransactionCategory without Transaction Count = {0}\n",
                            categories.Count);

                        this.Connection.Query<TransactionCategory>("DELETE FROM TransactionCategory");
                    }

                    List<GridCategories> gridCategories = this.Connection.Table<GridCategories>().ToList();
                    if (gridCategories != null && gridCategories.Any())
                    {
                        logString += String.Format("GridCategories without Transaction Count = {0}\n",
                            gridCategories.Count);

                        this.Connection.Query<GridCategories>("DELETE FROM GridCategories");
                    }
                }

                // Removes Temporary rows with a null or empty Guid. Such rows cannot be matched to
                // children, and a null Guid already showed up as '' in the keep-list above.
                List<Temporary> noGuid = this.Connection.Table<Temporary>()
                    .Where(x => x.Guid == null || x.Guid == "").ToList();
                if (noGuid != null && noGuid.Any())
                {
                    logString += String.Format("Temporary without Guid Count = {0}\n", noGuid.Count);

                    this.Connection.Query<Temporary>("DELETE FROM Temporary WHERE Guid IS NULL OR Guid =''");
                }

                // The next three passes delete child rows with a null or empty ParentGuid,
                // including the NULL rows the NOT IN pass could not match.
                List<TransactionFile> fileWithoutGuid = this.Connection.Table<TransactionFile>()
                    .Where(x => x.ParentGuid == null || x.ParentGuid == "").ToList();
                if (fileWithoutGuid != null && fileWithoutGuid.Any())
                {
                    logString += String.Format("TransactionFile without Guid Count = {0}\n", fileWithoutGuid.Count);

                    this.Connection.Query<TransactionFile>(
                        "DELETE FROM TransactionFile WHERE ParentGuid IS NULL OR ParentGuid =''");
                }

                List<TransactionCategory> categoryWithoutGuid = this.Connection.Table<TransactionCategory>()
                    .Where(x => x.ParentGuid == null || x.ParentGuid == "").ToList();
                if (categoryWithoutGuid != null && categoryWithoutGuid.Any())
                {
                    logString += String.Format("TransactionCategory without Guid Count = {0}\n",
                        categoryWithoutGuid.Count);

                    this.Connection.Query<TransactionCategory>(
                        "DELETE FROM TransactionCategory WHERE ParentGuid IS NULL OR ParentGuid =''");
                }

                List<GridCategories> gridCategoriesWithoutGuid = this.Connection.Table<GridCategories>()
                    .Where(x => x.ParentGuid == null || x.ParentGuid == "").ToList();
                if (gridCategoriesWithoutGuid != null && gridCategoriesWithoutGuid.Any())
                {
                    logString += String.Format("GridCategories without Guid Count = {0}\n",
                        gridCategoriesWithoutGuid.Count);

                    this.Connection.Query<GridCategories>(
                        "DELETE FROM GridCategories WHERE ParentGuid IS NULL OR ParentGuid =''");
                }


                // Only a non-empty log is reported, so a run that removed nothing never calls
                // loggerAction.
                if (!string.IsNullOrEmpty(logString))
                {
                    if (loggerAction != null)
                    {
                        loggerAction("TemporaryRepository.ClearOutdatedTemporary():\n" + logString);
                    }
                }
            }
            catch (Exception ex)
            {
                // Deletions already run before the failure are not undone here. The partial log is
                // sent first, then the exception message, and the method returns normally.
                if (!string.IsNullOrEmpty(logString))
                {
                    if (loggerAction != null)
                    {
                        loggerAction("TemporaryRepository.ClearOutdatedTemporary():\n" + logString);
                    }
                }

                if (loggerAction != null)
                {
                    loggerAction(ex.Message);
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Writes one Temporary and replaces its temporary child rows inside RunInTransaction. A
        /// stored row (non-zero Id) has its temporary files, categories and grid categories deleted
        /// and is then updated; a new row is inserted. Afterwards every file, category and category
        /// grid record in the object is inserted, stamped with the parent's Guid and Id and with
        /// IsTemporary set.
        /// </summary>
        public void SaveTemporary(Temporary tmp, Action<String> loggerAction = null)
        {

            try
            {
                Constants.DbLock.WaitOne();

                var watch = new Stopwatch();
                watch.Start();

                this.Connection.RunInTransaction(() =>
                {
                    // Id 0 means not yet stored. Any other Id takes the update path, which expects
                    // the row to exist.
                    if (tmp.Id != 0)
                    {
                        // A missing Guid is generated before the child deletes so the children get
                        // a parent key. On this path the Update then also stores the new Guid.
                        if (tmp.Guid == null)
                        {
                            tmp.Guid = Guid.NewGuid().ToString();
                        }

                        // Deleting the old temporary children first makes the inserts below
                        // replace them rather than add to them. Rows with IsTemporary = 0 under
                        // the same guid are kept.
                        this.Connection.Query<TransactionFile>(
                            "DELETE FROM TransactionFile " + 
                            "WHERE ParentGuid = ? AND IsTemporary = 1", tmp.Guid
                        );
                        this.Connection.Query<TransactionCategory>(
                            "DELETE FROM TransactionCategory " +
                            "WHERE ParentGuid = ? AND IsTemporary = 1", tmp.Guid
                        );
                        this.Connection.Query<GridCategories>(
                            "DELETE FROM GridCategories " + 
                            "WHERE ParentGuid = ? AND IsTemporary = 1", tmp.Guid
                        );

                        this.Connection.Update(tmp);
                    }
                    else
                    {
                        if (tmp.Guid == null)
                        {
                            tmp.Guid = Guid.NewGuid().ToString();
                        }

                        int affectedRows = this.Connection.Insert(tmp);
                        
                        // With a logger, the insert is checked by reading the row back by Guid. It
                        // logs when that row is missing or when its Id or Guid differs from the
                        // object's. This costs one extra query per insert.
                        if (loggerAction != null)
                        {
                            var insertedTmp = this.Connection.Table<Temporary>().FirstOrDefault(x => x.Guid == tmp.Guid);
                            if (insertedTmp != null)
                            {
                                if (tmp.Id != insertedTmp.Id || tmp.Guid != insertedTmp.Guid)
                                {
                                    loggerAction(string.Format(
                                        "TemporaryRepository SaveTemporary() Insert Tmp Id Error: Id={0}, Guid={1}; TmpByGuid: Id={2}, Guid={3}; AffectedRows={4}", 
                                        tmp.Id, tmp.Guid, insertedTmp.Id, insertedTmp.Guid, affectedRows));
                                }
                            }
                            else
                            {
                                loggerAction(string.Format(
                                    "TemporaryRepository SaveTemporary() Tmp not inserted: Id={0}, Guid={1}; AffectedRows={2}", 
                                    tmp.Id, tmp.Guid, affectedRows));
                            }
                        }
                    }

                    // Files may be null and is then skipped. Categories is enumerated without a
                    // check, so it must be non-null.
                    if (tmp.Files != null)
                    {
                        foreach (var file in tmp.Files)
                        {
                            // Each child takes tmp.Id as it stands after the update or insert
                            // above.
                            file.ParentGuid = tmp.Guid;
                            file.IsTemporary = true;
                            file.ParentId = tmp.Id;

                            this.Connection.Insert(file);
                        }
                    }

                    foreach (var category in tmp.Categories)
                    {
                        category.ParentGuid = tmp.Guid;
                        category.IsTemporary = true;
                        category.ParentId = tmp.Id;

                        this.Connection.Insert(category);

                        if (category.GridCategories != null)
                        {
                            category.GridCategories.ParentGuid = tmp.Guid;
                            category.GridCategories.IsTemporary = true;
                            category.GridCategories.ParentId = tmp.Id;
                            // CategoryId comes from CategoryID.Value, so a category carrying
                            // GridCategories must have a CategoryID. The readers pair the grid
                            // record back to its category by this id and the parent guid.
                            category.GridCategories.CategoryId = category.CategoryID.Value;

                            this.Connection.Insert(category.GridCategories);
                        }
                    }
                });

                this.Connection.Commit();

                // Post-save diagnostics are checked in order: Id still 0, no categories, or any
                // category whose ParentId or ParentGuid differs from the Temporary. Only the first
                // matching case is logged.
                if (loggerAction != null)
                {
                    if (tmp.Id == 0)
                    {
                        loggerAction(String.Format(
                            "TemporaryRepository SaveTemporary(): tmp.Id = 0, tmp.Guid = {0}, location={1}, question={2}", 
                            tmp.Guid, tmp.LocationId, tmp.QuestionsId));
                    }
                    else if (tmp.Categories == null || !tmp.Categories.Any())
                    {
                        loggerAction(String.Format(
                            "TemporaryRepository SaveTemporary(): tmp.Id = {0}, tmp.Guid = {1} has no categories, location={2}, question={3}", 
                            tmp.Id, tmp.Guid, tmp.LocationId, tmp.QuestionsId));
                    }
                    else if (tmp.Categories != null && tmp.Categories.Any(x => x.ParentId != tmp.Id || x.ParentGuid != tmp.Guid))
                    {
                        // parentIds lists every category's ParentId. parentGuidsMismatch lists
                        // only non-null ParentGuid values that differ from tmp.Guid, and stays
                        // empty when none do.
                        string parentIds = (tmp.Categories.Select(x => x.ParentId.ToString()).ToList()).ListToString(", ");
                        string parentGuidsMismatch = String.Empty;

                        List<string> parentGuids = (tmp.Categories.Where(x => x.ParentGuid != null).Select(x => x.ParentGuid.ToString()).ToList());
                        if (parentGuids.Any(x => x != tmp.Guid))
                        {
                            parentGuidsMismatch = (parentGuids.Where(x => x != tmp.Guid).ToList()).ListToString(", ");
                        }

                        loggerAction(String.Format(
                            "TemporaryRepository SaveTemporary(): tmp.Id = {0}, tmp.Guid = {1}, parentIds = {2}, parentGuidsMismatch = {3}, location={4}, question={5}", 
                            tmp.Id, tmp.Guid, parentIds, parentGuidsMismatch, tmp.LocationId, tmp.QuestionsId));
                    }
                }

                watch.Stop();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Loads the Temporary rows for one object, location and control, narrowed to one EntryGuid
        /// when entryGuid is non-empty; null or empty means any entry. It then attaches each row's
        /// files, categories and per-category grid record.
        /// </summary>
        public List<Temporary> GetTemporaries(long objectId, long locationId, long controlId, string entryGuid = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                List<Temporary> tmps = null;

                if (!string.IsNullOrEmpty(entryGuid))
                {
                    tmps = this.Connection.Table<Temporary>().Where(x => x.LocationId == locationId && x.ObjectId == objectId && x.ControlId == controlId && x.EntryGuid == entryGuid).ToList();
                }
                else
                {
                    tmps = this.Connection.Table<Temporary>().Where(x => x.LocationId == locationId && x.ObjectId == objectId && x.ControlId == controlId).ToList();
                }

                if (tmps != null && tmps.Count > 0)
                {
                    foreach (var tmp in tmps)
                    {
                        // Children are matched by ParentGuid alone, so rows flagged IsTemporary =
                        // 0 under the same guid are included too. This runs extra queries for each
                        // Temporary and each category.
                        tmp.Files = this.Connection.Table<TransactionFile>().Where(x => x.ParentGuid == tmp.Guid).ToList();
                        tmp.Categories = this.Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == tmp.Guid).ToList();

                        foreach (var tmpCat in tmp.Categories)
                        {
                            // FirstOrDefault takes one grid record per category, matched on parent
                            // guid and CategoryId. It stays null when none exists, and further
                            // matches are ignored.
                            tmpCat.GridCategories = this.Connection.Table<GridCategories>().FirstOrDefault(x => x.ParentGuid == tmp.Guid && x.CategoryId == tmpCat.CategoryID);
                        }
                    }
                }

                // Both branches fill tmps with ToList, so callers get an empty list, not null,
                // when nothing matches.
                return tmps;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Same as the overload above without the objectId filter, so it returns temporaries for
        /// every object at the location and control.
        /// </summary>
        public List<Temporary> GetTemporaries(long locationId, long controlId, string entryGuid = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                List<Temporary> tmps = null;

                if (!string.IsNullOrEmpty(entryGuid))
                {
                    tmps = this.Connection.Table<Temporary>().Where(x => x.LocationId == locationId && x.ControlId == controlId && x.EntryGuid == entryGuid).ToList();
                }
                else
                {
                    tmps = this.Connection.Table<Temporary>().Where(x => x.LocationId == locationId && x.ControlId == controlId).ToList();
                }

                if (tmps != null && tmps.Count > 0)
                {
                    foreach (var tmp in tmps)
                    {
                        // Files, categories and grid records are attached exactly as in the other
                        // overload, by ParentGuid alone.
                        tmp.Files = this.Connection.Table<TransactionFile>().Where(x => x.ParentGuid == tmp.Guid).ToList();
                        tmp.Categories = this.Connection.Table<TransactionCategory>().Where(x => x.ParentGuid == tmp.Guid).ToList();

                        foreach (var tmpCat in tmp.Categories)
                        {
                            tmpCat.GridCategories = this.Connection.Table<GridCategories>().FirstOrDefault(x => x.ParentGuid == tmp.Guid && x.CategoryId == tmpCat.CategoryID);
                        }
                    }
                }

                return tmps;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }
    }
}
