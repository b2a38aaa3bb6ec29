/*
 * Reads and writes the local SQLite store of controls (processes and their sub-processes),
 * locations, objects, questions, categories, grid elements and suggestions, together with the
 * saved working entries kept in Temporary. Most reads build SQL text whose correlated COUNT and
 * SUM subqueries fill facade properties by alias. They then walk the returned rows to load child
 * controls, questions and objects, and replace or check those counts in memory, dropping entries
 * that fail a barcode, dimension, type or location rule. Type and dimension lists become IN lists
 * and LIKE chains through three private string builders, so the lists passed in must hold at least
 * one value. Most reads hold Constants.DbLock from WaitOne to Release, while the write and schema
 * methods take a monitor on BaseDatabaseLock.DatabaseLock. Persist flattens a downloaded control
 * tree into one list per table before bulk insertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using SQLite;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Extends BaseDbRepository for Control, and the list form of Persist calls base.Insert for the
    /// control rows. Query methods return facade types whose extra properties are filled either by
    /// SQL aliases or by the loops after each query. Which of the two sources a facade's count came
    /// from therefore differs between methods, and the per-method comments below say which one is
    /// used.
    /// </summary>
    public class DataDbRepository : BaseDbRepository<Control>
    {
        /// <summary>
        /// The connection is handed to the base and reached through this.Connection in every
        /// method. The two locks used here are static members reached through their type names, so
        /// all repository instances share them, whatever connection each was built with.
        /// </summary>
        public DataDbRepository(SQLiteConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Lists top-level controls for a scanned code. Question and object counts and lists are
        /// restricted to rows whose QRBarCode equals qrBarcode, while the saved, completed and
        /// required figures are not. A control is returned only if it keeps a barcode question or
        /// object, or keeps at least one child that does. typesList must hold at least one type,
        /// since it is turned into an IN list.
        /// </summary>
        public List<ControlFacade> GetControlsByQrBarcode(List<string> typesList, string qrBarcode)
        {
            try
            {
                // Every read path pairs DbLock.WaitOne with a Release in finally, so the lock is
                // released on every exit, including exceptions from SQLite.
                Constants.DbLock.WaitOne();

                // Built once and reused by every subquery and child query below, so all figures of
                // one call are computed over the same set of types. Example: ["A", "B"] yields
                // ('A','B').
                var types = this.GetTypesString(typesList);

                // Only the object and question counts are restricted to the scanned barcode. The
                // saved, completed and required figures stay per control and question type, so
                // they cover entries that did not come from this barcode.
                var objectSubQuery = "SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId AND "
                                     + "QRBarCode = ? AND "
                                     + $"ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types})";

                // Counts the control's questions of the requested types that carry the barcode.
                // The value becomes QuestionCount and decides below whether Questions and
                // OneQuestion are loaded at all.
                var questionSubQuery = "SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId AND "
                                       + "QRBarCode = ? AND "
                                       + $"QuestionType IN {types}";

                // Counts every saved entry of the control for these types, locked or not. It maps
                // to TemporaryCount, which is never narrowed to unlocked entries in this method.
                var savedQuery = "SELECT COUNT(*) FROM Temporary WHERE "
                                 + $"ControlId = c.ControlId AND QuestionType IN {types}";

                // SUM yields NULL when the control has no saved entries of these types, so the
                // CompletedElements column comes back NULL rather than 0 in that case. The same
                // holds for the required sum below when the control has no matching questions.
                var completedSubQuery = "SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND "
                                        + $"QuestionType IN {types}";

                // Sums the per-question RequiredElements, which PersistControl stores through
                // CalculateRequired while the downloaded tree is saved.
                var requiredSubQuery = "SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND "
                                        + $"QuestionType IN {types}";

                // ParentControlId = 0 marks a top-level control. The per-control figures are
                // computed as correlated scalar subqueries on c.ControlId, and their aliases map
                // onto ControlFacade properties by name.
                var query = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount, ({savedQuery}) as TemporaryCount FROM Control as c WHERE ParentControlId = 0 Order By ControlName COLLATE NOCASE";

                // The query holds two "?" placeholders, one in questionSubQuery and one in
                // objectSubQuery, so the barcode is passed twice. The number of arguments must
                // match the number of placeholders. Adding another barcode-filtered subquery means
                // adding another argument in placeholder order.
                var parentList = this.Connection.Query<ControlFacade>(query, qrBarcode, qrBarcode);

                // Receives only the controls that pass the barcode checks at the end of the loop.
                // parentList itself keeps every top-level row, and its elements are enriched in
                // place.
                List<ControlFacade> resultList = new List<ControlFacade>();

                // Each top-level control costs up to three queries, for its questions, its objects
                // and its children, and each child up to two more. The number of statements
                // therefore grows with the number of controls and children, not with the number of
                // matches.
                foreach (var ctr in parentList) 
                {
                    // Questions stays unloaded when QuestionCount is 0, and every later check
                    // reads it only after testing that count. With a count of exactly 1,
                    // OneQuestion also points at that single row.
                    if (ctr.QuestionCount == 1)
                    {
                        // In SQLite-net, typesList.Contains inside Table<>.Where is translated
                        // into an IN clause. The type filter therefore runs in SQL here, not in
                        // memory.
                        ctr.Questions = this.Connection.Table<Question>().Where(x => x.QRBarCode == qrBarcode && x.ControlId == ctr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                        ctr.OneQuestion = ctr.Questions.FirstOrDefault();

                    }
                    else if (ctr.QuestionCount > 1)
                    {
                        // Same query as the single-question branch. For counts above one,
                        // OneQuestion is left unset and callers must use the Questions list.
                        ctr.Questions = this.Connection.Table<Question>().Where(x => x.QRBarCode == qrBarcode && x.ControlId == ctr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                    }

                    // Objects are loaded only for a positive ObjectsCount. The SQL below repeats
                    // the control, barcode and type conditions of objectSubQuery, so the loaded
                    // list has exactly ObjectsCount rows.
                    if (ctr.ObjectsCount == 1)
                    {
                        // The numeric ControlId is concatenated into the text, while the barcode
                        // is bound through the single "?" placeholder. Exactly one argument
                        // therefore follows this query in the call below.
                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                                                                        "QRBarCode = ? AND " +
                                                                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                        ctr.Objects = this.Connection.Query<Object>(typeSubQuery, qrBarcode).ToList();
                        // OneObject is filled only for a single object, mirroring OneQuestion
                        // above. Both may be set on the same control, because the question and
                        // object branches are independent here.
                        ctr.OneObject = ctr.Objects.FirstOrDefault();
                    }
                    else if (ctr.ObjectsCount > 1)
                    {

                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                                                                        "QRBarCode = ? AND " +
                                                                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                        ctr.Objects = this.Connection.Query<Object>(typeSubQuery, qrBarcode).ToList();
                    }

                    // A child control is listed only if it has at least one question of the
                    // requested types. Children with none are never loaded.
                    var newQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount ,({savedQuery}) as TemporaryCount FROM Control as c " + 
                                        @"WHERE ParentControlId = " + ctr.ControlId + @" AND c.ControlId IN" +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType IN " + types + ")" +
                                        " Order By ControlName COLLATE NOCASE";

                    // The child query repeats every subquery, so it carries the same two barcode
                    // placeholders and needs the barcode twice as well.
                    ctr.SubControls = this.Connection.Query<ControlFacade>(newQuery, qrBarcode, qrBarcode).ToList();

                    // Children come from newQuery, whose subqueries refer to c.ControlId, now the
                    // child's own id, so their counts follow the same barcode rules as the
                    // parent's. Each child is enriched exactly like its parent, without recursion,
                    // so grandchildren are never loaded by this method.
                    foreach (var subCtr in ctr.SubControls)
                    {
                        if (subCtr.QuestionCount == 1)
                        {
                            subCtr.Questions = this.Connection.Table<Question>().Where(x => x.QRBarCode == qrBarcode && x.ControlId == subCtr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                            subCtr.OneQuestion = subCtr.Questions.FirstOrDefault();
                        }
                        else if (subCtr.QuestionCount > 1)
                        {
                            subCtr.Questions = this.Connection.Table<Question>().Where(x => x.QRBarCode == qrBarcode && x.ControlId == subCtr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                        }

                        // The child's object branch mirrors the parent's. The barcode is again the
                        // single bound argument, and the child id and type list are spliced into
                        // the text.
                        if (subCtr.ObjectsCount == 1)
                        {
                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                            "QRBarCode = ? AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";


                            subCtr.Objects = this.Connection.Query<Object>(typeSubQuery, qrBarcode).ToList();
                            subCtr.OneObject = subCtr.Objects.FirstOrDefault();
                        }
                        else if (subCtr.ObjectsCount > 1)
                        {
                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                            "QRBarCode = ? AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                            subCtr.Objects = this.Connection.Query<Object>(typeSubQuery, qrBarcode).ToList();
                        }
                    }


                    // A control without children is returned only if it still has a question or an
                    // object carrying the scanned barcode.
                    if (ctr.SubControls.Count == 0)
                    {
                        // QuestionCount and ObjectsCount are tested first, so each list is read
                        // only when it was loaded above. Both lists were already filtered on the
                        // barcode in SQL, so each Count here equals the list size whenever it is
                        // evaluated.
                        if ((ctr.QuestionCount != 0 && ctr.Questions.Count(x => x.QRBarCode == qrBarcode) > 0) ||
                            (ctr.ObjectsCount != 0 && ctr.Objects.Count(x => x.QRBarCode == qrBarcode) > 0))
                        {
                            resultList.Add(ctr);
                        }
                    }
                    else if (ctr.SubControls.Count > 0)
                    {
                        // Removals are collected first and applied after the loop. Removing from
                        // SubControls while enumerating it would throw.
                        List<ControlFacade> controlsToRemove = new List<ControlFacade>();

                        foreach (var sub in ctr.SubControls)
                        {
                            // A child is kept as soon as either its questions or its objects
                            // include the barcode. Only children matching neither are queued for
                            // removal.
                            if (sub.QuestionCount < 0 || (sub.QuestionCount > 0 && sub.Questions.Count(x => x.QRBarCode == qrBarcode) != 0))
                            {
                                continue;
                            }

                            // Reached only when the question test did not keep the child. The same
                            // short-circuit protects Objects, which is loaded only for a positive
                            // ObjectsCount.
                            if (sub.ObjectsCount < 0 || (sub.ObjectsCount > 0 && sub.Objects.Count(x => x.QRBarCode == qrBarcode) != 0))
                            {
                                continue;
                            }

                            controlsToRemove.Add(sub);
                        }

                        // Example: children A, B and C where only B has a barcode question or
                        // object. A and C are queued, SubControls becomes [B], and the parent is
                        // added below because one child remains.
                        for (int i = 0; i < controlsToRemove.Count; i++)
                        {
                            ctr.SubControls.Remove(controlsToRemove[i]);
                        }

                        // A parent whose children were all filtered out is dropped entirely, even
                        // if it has questions of its own.
                        if (ctr.SubControls.Count > 0)
                        {
                            resultList.Add(ctr);
                        }
                    }
                }

                // The result keeps the ControlName order of the top-level query, since controls
                // are appended in the order parentList is walked.
                return resultList;
            }
            finally
            {

                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Top-level controls filtered by dimension terms. Each control and child gets its
        /// questions, objects and an unlocked saved count filtered by those terms. All top-level
        /// controls with a matching category are returned, even when their question list is empty.
        /// </summary>
        public List<ControlFacade> GetControlsByDim(List<string> typesList, List<string> dimList)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Both the type list and the dimension terms are turned into SQL fragments before
                // any query runs. An empty list would make the generated SQL malformed, so both
                // must hold at least one value.
                var types = this.GetTypesString(typesList);
                var dims = this.GetTypesString(dimList);

                // Each term becomes a substring LIKE test on DimName. Example: the term Red also
                // matches a DimName such as "Red Large", because the pattern is %Red%.
                var dimsQuery = this.InToContainsLikeQueryConverter("DimName", dimList);

                // A control qualifies through a category attached to it as ParentControlId, so
                // categories of child controls also bring in the top-level process.
                var subSubQuery = $"SELECT ParentControlId FROM Category WHERE ParentControlId = c.ControlId AND ({dimsQuery}) " +
                                  $"AND QuestionId IN (SELECT QuestionsId FROM Question WHERE QuestionType IN {types})";

                // Only top-level rows qualify, ordered by name ignoring ASCII case. No count
                // columns are selected here. Every count on these facades is set by the loop below
                // from the lists it loads.
                var subQuery = $"SELECT c.* FROM Control as c WHERE ParentControlId = 0 AND ControlId IN ({subSubQuery}) Order By ControlName COLLATE NOCASE";

                var parentList = this.Connection.Query<ControlFacade>(subQuery).ToList();

                var resultList = new List<ControlFacade>();

                foreach (var ctr in parentList)
                {
                    // Question.QuestionsId is matched against Category.QuestionId from any
                    // category whose DimName matches. The category is not restricted to this
                    // control or location in this subquery.
                    var questionQuery = $"SELECT * FROM Question WHERE ControlId = {ctr.ControlId} AND QuestionType IN {types} AND QuestionsId IN " +
                                        $"(SELECT QuestionId FROM Category WHERE ({dimsQuery}))";

                    ctr.Questions = this.Connection.Query<Question>(questionQuery);
                    // QuestionCount is recomputed from the filtered list, replacing any mapped
                    // column.
                    ctr.QuestionCount = ctr.Questions == null ? 0 : ctr.Questions.Count;

                    if (ctr.QuestionCount == 1)
                    {
                        ctr.OneQuestion = ctr.Questions.FirstOrDefault();
                    }

                    // Objects qualify through a matching category whose question has a requested
                    // type. Only the object row itself is tied to this control.
                    var objectQuery = $"SELECT * FROM Object WHERE ControlId = {ctr.ControlId} AND ObjectId IN " +
                                      $"(SELECT ObjectId FROM Category WHERE ({dimsQuery}) AND " +
                                      $"QuestionId IN(SELECT QuestionsId FROM Question WHERE QuestionType IN {types}))";

                    ctr.Objects = this.Connection.Query<Object>(objectQuery);
                    // Like QuestionCount, ObjectsCount is taken from the list just loaded, so
                    // OneObject is set only when exactly one object passed the filter.
                    ctr.ObjectsCount = ctr.Objects == null ? 0 : ctr.Objects.Count;

                    if (ctr.ObjectsCount == 1)
                    {
                        ctr.OneObject = ctr.Objects.FirstOrDefault();
                    }

                    // SavedCount is computed only when at least one question was found. For a
                    // control without matching questions it keeps whatever value the facade starts
                    // with.
                    if (ctr.Questions != null && ctr.Questions.Any())
                    {
                        var questionsId = ctr.Questions.Select(x => x.QuestionsID).ToList();
                        // Counts only unlocked saved entries whose question ids are in the
                        // filtered list and whose type is requested.
                        ctr.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.IsLocked == false && questionsId.Contains(x.QuestionsId) && typesList.Contains(x.QuestionType) &&
                            ctr.ControlId == x.ControlId);

                    }


                    // A child is included when it has a question of the requested types whose id
                    // appears in a matching category. The child's own categories are not consulted
                    // through ParentControlId here.
                    var subControlQuery = @"SELECT c.* FROM Control as c " +
                                        @"WHERE ParentControlId = " + ctr.ControlId + @" AND c.ControlId IN" +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType IN " + types +
                                        @" AND QuestionsId IN (SELECT QuestionId FROM Category WHERE (" + dimsQuery + "))) Order By ControlName COLLATE NOCASE";

                    ctr.SubControls = this.Connection.Query<ControlFacade>(subControlQuery).ToList();

                    // Each child is filled by the same four steps as its parent: filtered
                    // questions with their count, filtered objects with their count, the
                    // single-item properties, and the unlocked saved count.
                    foreach (var subCtr in ctr.SubControls)
                    {
                        var subQuestionQuery = $"SELECT * FROM Question WHERE ControlId = {subCtr.ControlId} AND QuestionType IN {types} AND QuestionsId IN " +
                                        $"(SELECT QuestionId FROM Category WHERE ({dimsQuery}))";

                        subCtr.Questions = this.Connection.Query<Question>(subQuestionQuery);
                        subCtr.QuestionCount = subCtr.Questions == null ? 0 : subCtr.Questions.Count;

                        if (subCtr.QuestionCount == 1)
                        {
                            subCtr.OneQuestion = subCtr.Questions.FirstOrDefault();
                        }

                        var subObjectQuery = $"SELECT * FROM Object WHERE ControlId = {subCtr.ControlId} AND ObjectId IN " +
                                          $"(SELECT ObjectId FROM Category WHERE ({dimsQuery}) AND " +
                                          $"QuestionId IN(SELECT QuestionsId FROM Question WHERE QuestionType IN {types}))";

                        subCtr.Objects = this.Connection.Query<Object>(subObjectQuery);
                        subCtr.ObjectsCount = subCtr.Objects == null ? 0 : subCtr.Objects.Count;

                        if (subCtr.ObjectsCount == 1)
                        {
                            subCtr.OneObject = subCtr.Objects.FirstOrDefault();
                        }

                        if (subCtr.Questions != null && subCtr.Questions.Any())
                        {
                            var questionsId = subCtr.Questions.Select(x => x.QuestionsID).ToList();
                            subCtr.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.IsLocked == false && questionsId.Contains(x.QuestionsId) && typesList.Contains(x.QuestionType) &&
                            subCtr.ControlId == x.ControlId);

                        }
                    }
                }

                // Returns the enriched parentList. The loop changed its elements in place through
                // their references, so the returned rows carry the loaded questions, objects and
                // children.
                return parentList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Top-level controls for the given types, with questions, objects, child controls and
        /// unlocked saved counts. A leaf control is listed only if it has questions. A control with
        /// children is always listed.
        /// </summary>
        public List<ControlFacade> GetControls(List<string> typesList)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var types = this.GetTypesString(typesList);

                var objectSubQuery = "SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId "
                                     + $"AND ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types})";

                var questionSubQuery = "SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId "
                                       + $"AND QuestionType IN {types}";

                var savedQuery = "SELECT COUNT(*) FROM Temporary WHERE "
                                 + $"ControlId = c.ControlId AND QuestionType IN {types}";

                var completedSubQuery = "SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND "
                                        + $"QuestionType IN {types}";

                var requiredSubQuery = "SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND "
                                        + $"QuestionType IN {types}";

                // Same top-level query shape as the barcode variant but without placeholders, so
                // no arguments follow it in the call below.
                var query = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount, ({savedQuery}) as TemporaryCount FROM Control as c WHERE ParentControlId = 0 Order By ControlName COLLATE NOCASE";

                var parentList = this.Connection.Query<ControlFacade>(query);

                List<ControlFacade> resultList = new List<ControlFacade>();

                foreach (var ctr in parentList)
                {
                    // With no barcode restriction, this list holds every question of the types for
                    // the control, matching the SQL QuestionCount row for row.
                    if (ctr.QuestionCount == 1)
                    {
                        ctr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                        ctr.OneQuestion = ctr.Questions.FirstOrDefault();

                    }
                    else if (ctr.QuestionCount > 1)
                    {
                        ctr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                    }

                    // objectSubQuery and typeSubQuery apply equal conditions, control and question
                    // type, so the loaded list has ObjectsCount rows.
                    if (ctr.ObjectsCount == 1)
                    {
                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                        ctr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                        ctr.OneObject = ctr.Objects.FirstOrDefault();
                    }
                    else if (ctr.ObjectsCount > 1)
                    {

                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                        ctr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                    }



                    // SavedCount is filled only when questions were loaded, that is when
                    // QuestionCount was at least one. Otherwise it keeps its default.
                    if (ctr.Questions != null && ctr.Questions.Any())
                    {
                        var questionsId = ctr.Questions.Select(x => x.QuestionsID).ToList();
                        ctr.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.IsLocked == false && questionsId.Contains(x.QuestionsId) && typesList.Contains(x.QuestionType) &&
                            ctr.ControlId == x.ControlId);

                    }


                    // Only children with at least one question of the types are returned. Their
                    // count columns come from the same subqueries, now correlated to the child
                    // row.
                    var newQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount ,({savedQuery}) as TemporaryCount FROM Control as c " +
                                        @"WHERE ParentControlId = " + ctr.ControlId + @" AND c.ControlId IN" +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType IN " + types + ")" +
                                        " Order By ControlName COLLATE NOCASE";

                    ctr.SubControls = this.Connection.Query<ControlFacade>(newQuery).ToList();

                    // Controls with children are listed even when they have no questions of their
                    // own.
                    if (ctr.SubControls.Count == 0 && ctr.QuestionCount != 0)
                    {
                        resultList.Add(ctr);
                    }
                    else if(ctr.SubControls.Count > 0)
                    {
                        resultList.Add(ctr);
                    }


                    // The parent may already be in resultList. Filling its children afterwards
                    // still shows in the result, because the list holds the same object, not a
                    // copy.
                    foreach (var subCtr in ctr.SubControls)
                    {
                        if (subCtr.QuestionCount == 1)
                        {
                            subCtr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == subCtr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                            subCtr.OneQuestion = subCtr.Questions.FirstOrDefault();
                        }
                        else if (subCtr.QuestionCount > 1)
                        {
                            subCtr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == subCtr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                        }

                        if (subCtr.ObjectsCount == 1)
                        {
                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                            subCtr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                            subCtr.OneObject = subCtr.Objects.FirstOrDefault();
                        }
                        else if (subCtr.ObjectsCount > 1)
                        {

                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                            subCtr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                        }

                        // subCtrQuestionsId holds only the ids of the child's own loaded
                        // questions. Saved entries for questions of other controls are therefore
                        // excluded even before the ControlId test.
                        if (subCtr.Questions != null && subCtr.Questions.Any())
                        {
                            var subCtrQuestionsId = subCtr.Questions.Select(x => x.QuestionsID).ToList();
                            subCtr.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.IsLocked == false && subCtrQuestionsId.Contains(x.QuestionsId) && typesList.Contains(x.QuestionType) &&
                            subCtr.ControlId == x.ControlId);
                        }
                    }

                }

                // Leaf controls without questions of these types are absent. Every control with a
                // qualifying child is present, in ControlName order.
                return resultList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Single top-level control for the given id, with the same enrichment as
        /// GetControls(List&lt;string&gt;). Returns null when the id is not top-level or does not
        /// exist.
        /// </summary>
        public ControlFacade GetControl(long parentControlId, List<string> typesList)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var types = this.GetTypesString(typesList);

                var objectSubQuery = "SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId "
                                     + $"AND ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types})";

                var questionSubQuery = "SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId "
                                       + $"AND QuestionType IN {types}";

                var savedQuery = "SELECT COUNT(*) FROM Temporary WHERE "
                                 + $"ControlId = c.ControlId AND QuestionType IN {types}";

                var completedSubQuery = "SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND "
                                        + $"QuestionType IN {types}";

                var requiredSubQuery = "SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND "
                                        + $"QuestionType IN {types}";

                // parentControlId is interpolated as a number. FirstOrDefault below takes the
                // first row in name order, or null when the id is missing or belongs to a child.
                var query = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount, ({savedQuery}) as TemporaryCount FROM Control as c WHERE ParentControlId = 0 AND " +
                            $"ControlId = {parentControlId} Order By ControlName COLLATE NOCASE";

                var ctr = this.Connection.Query<ControlFacade>(query).FirstOrDefault();

                // All enrichment runs only for a found control. On the null path the finally block
                // still releases the lock before null is returned.
                if (ctr != null)
                {
                    
                    if (ctr.QuestionCount == 1)
                    {
                        ctr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                        ctr.OneQuestion = ctr.Questions.FirstOrDefault();

                    }
                    else if (ctr.QuestionCount > 1)
                    {
                        ctr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                    }

                    if (ctr.ObjectsCount == 1)
                    {
                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                        ctr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                        ctr.OneObject = ctr.Objects.FirstOrDefault();
                    }
                    else if (ctr.ObjectsCount > 1)
                    {

                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                        ctr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                    }



                    // SavedCount counts only unlocked entries, whereas the TemporaryCount column
                    // from SQL counts all saved entries of these types for the control.
                    if (ctr.Questions != null && ctr.Questions.Any())
                    {
                        var questionsId = ctr.Questions.Select(x => x.QuestionsID).ToList();
                        ctr.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.IsLocked == false && questionsId.Contains(x.QuestionsId) && typesList.Contains(x.QuestionType) &&
                            ctr.ControlId == x.ControlId);

                    }


                    // Loads only the children of the found control. The correlated subqueries
                    // compute their counts from the child row, and the loop below fills the child
                    // lists.
                    var newQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount ,({savedQuery}) as TemporaryCount FROM Control as c " +
                                        @"WHERE ParentControlId = " + ctr.ControlId + @" AND c.ControlId IN" +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType IN " + types + ")" +
                                        " Order By ControlName COLLATE NOCASE";

                    ctr.SubControls = this.Connection.Query<ControlFacade>(newQuery).ToList();


                    foreach (var subCtr in ctr.SubControls)
                    {
                        if (subCtr.QuestionCount == 1)
                        {
                            subCtr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == subCtr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                            subCtr.OneQuestion = subCtr.Questions.FirstOrDefault();
                        }
                        else if (subCtr.QuestionCount > 1)
                        {
                            subCtr.Questions = this.Connection.Table<Question>().Where(x => x.ControlId == subCtr.ControlId && typesList.Contains(x.QuestionType)).ToList();
                        }

                        if (subCtr.ObjectsCount == 1)
                        {
                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                            subCtr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                            subCtr.OneObject = subCtr.Objects.FirstOrDefault();
                        }
                        else if (subCtr.ObjectsCount > 1)
                        {

                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                            subCtr.Objects = this.Connection.Query<Object>(typeSubQuery).ToList();
                        }

                        if (subCtr.Questions != null && subCtr.Questions.Any())
                        {
                            var questionsId = subCtr.Questions.Select(x => x.QuestionsID).ToList();
                            subCtr.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.IsLocked == false && questionsId.Contains(x.QuestionsId) && typesList.Contains(x.QuestionType) &&
                            subCtr.ControlId == x.ControlId);

                        }
                    }

                    // Returned from inside try, so finally releases the lock before the caller
                    // receives the control.
                    return ctr;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Single-type form of the top-level list. Only OneQuestion or OneObject is filled, never
        /// the full Questions or Objects lists.
        /// </summary>
        public List<ControlFacade> GetControls(string type)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Doubles single quotes so the type stays inside the SQL literal. The raw type is
                // used in the Table<> expressions below because those are parameterised.
                var typeLiteral = type?.Replace("'", "''");
                // Each subquery compares QuestionType with one quoted literal instead of an IN
                // list, so only exact matches of the single type are counted.
                var objectSubQuery = "SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId "
                    + "AND ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType = '" + typeLiteral + "')";

                var questionSubQuery = "SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId "
                    + "AND QuestionType = '" + typeLiteral + "'";

                var savedQuery = "SELECT COUNT(*) FROM Temporary WHERE "
                    + "ControlId = c.ControlId AND QuestionType = '" + typeLiteral + "'";

                var completedSubQuery = "SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND "
                    + "QuestionType = '" + typeLiteral + "'";

                var requiredSubQuery = "SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND "
                    + "QuestionType = '" + typeLiteral + "'";

                // Same column set as the list overloads, so these facades also carry
                // RequiredElements, CompletedElements and TemporaryCount, all computed for the
                // single type.
                var query = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount, ({savedQuery}) as TemporaryCount FROM Control as c WHERE ParentControlId = 0 Order By ControlName COLLATE NOCASE";

                var parentList = this.Connection.Query<ControlFacade>(query);

                var resultList = new List<ControlFacade>();

                foreach (var ctr in parentList)
                {
                    if (ctr.QuestionCount == 1)
                    {
                        // OneObject is looked up only when there is not exactly one question, so
                        // at most one of the two is set.
                        ctr.OneQuestion = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && x.QuestionType == type).FirstOrDefault();
                    }
                    else if (ctr.ObjectsCount == 1)
                    {
                        // Reached only when QuestionCount is not 1 and exactly one object exists.
                        // A control with several questions or several objects gets neither
                        // single-item property.
                        string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + ctr.ControlId + " AND " +
                                      @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType = '" + typeLiteral + "')";

                        ctr.OneObject = this.Connection.Query<Object>(typeSubQuery).FirstOrDefault();
                    }

                    // Children qualify when they have a question of this type. typeLiteral is
                    // spliced both into the count subqueries and into this membership test.
                    var newQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({completedSubQuery}) as CompletedElements, ({objectSubQuery}) as ObjectsCount ,({savedQuery}) as TemporaryCount FROM Control as c " +
                                        @"WHERE ParentControlId = " + ctr.ControlId + @" AND c.ControlId IN" +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType = '" + typeLiteral + "')" +
                                        " Order By ControlName COLLATE NOCASE";

                    ctr.SubControls = this.Connection.Query<ControlFacade>(newQuery).ToList();

                    // A leaf enters the result only with at least one question of the type. A
                    // control with children enters regardless of its own counts.
                    if (ctr.SubControls.Count == 0 && ctr.QuestionCount != 0)
                    {
                        resultList.Add(ctr);
                    }
                    else if (ctr.SubControls.Count > 0)
                    {
                        resultList.Add(ctr);
                    }

                    // Children get only OneQuestion or OneObject, with the same precedence as the
                    // parent. Their Questions and Objects lists are never loaded in this overload.
                    foreach (var subCtr in ctr.SubControls)
                    {
                        if (subCtr.QuestionCount == 1)
                        {
                            subCtr.OneQuestion = this.Connection.Table<Question>().Where(x => x.ControlId == subCtr.ControlId && x.QuestionType == type).FirstOrDefault();
                        }
                        else if (subCtr.ObjectsCount == 1)
                        {
                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subCtr.ControlId + " AND " +
                                                                                          @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType = '" + typeLiteral + "')";

                            subCtr.OneObject = this.Connection.Query<Object>(typeSubQuery).FirstOrDefault();
                        }
                    }
                }

                return resultList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns the Control rows for each given id, in argument order. An id with no row
        /// contributes nothing, an id given twice contributes its rows twice, and a call with no
        /// ids returns an empty list.
        /// </summary>
        public List<Control> GetControls(params long[] controls)
        {
            // Declared outside try so it can be returned after finally has released the lock.
            List<Control> controlList = new List<Control>();

            try
            {
                Constants.DbLock.WaitOne();
                foreach (long controlId in controls)
                {
                    // One query per id, each adding every row whose ControlId equals that id. The
                    // captured loop variable is read when the query runs, inside this iteration.
                    controlList.AddRange(this.Connection.Table<Control>().Where(x => x.ControlId == controlId).ToList());
                }
            }
            finally
            {
                Constants.DbLock.Release();
            }

            return controlList;
        }
        /// <summary>
        /// Sub-processes of a process that have questions of one type, with their objects at a
        /// given location and per-object counts.
        /// </summary>
        public List<ControlObjectFacade> GetControls(string type, long processId, long locationId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var typeLiteral = type?.Replace("'", "''");

                // Question counts and required sums filter on the question's location column,
                // LocalizationId. The Temporary subqueries filter on LocationId. Both refer to the
                // same location id.
                var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} "
                                       + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                // CompletedElements and TemporaryCount come from Temporary rows for the object,
                // location and process, whatever their IsLocked value.
                var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                                        + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} "
                                        + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                var savedQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                    + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                // Children of processId that have a question of the type anywhere. The location is
                // applied only when their objects are loaded.
                string query = @"SELECT * FROM Control as c " +
                               $"WHERE c.ParentControlId = {processId} AND c.ControlId IN " +
                               @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType = '" + typeLiteral + "') Order By ControlName COLLATE NOCASE";

                var resultList = this.Connection.Query<ControlObjectFacade>(query);

                foreach (var ctr in resultList)
                {
                    // Objects of the child at locationId that have a question of the type. Each
                    // row also carries the four count columns built above, mapped onto
                    // ObjectFacade by alias.
                    string query1 = @"SELECT o.*, (" + requiredSubQuery + ") as RequiredElements, (" + questionSubQuery + ") as QuestionCount, (" + completedSubQuery + ") as CompletedElements, (" + savedQuery + ") as TemporaryCount FROM Object as o WHERE " +
                                                                                          $"ControlId = {ctr.ControlId} AND LocationId = {locationId} AND ObjectID IN " +
                                                                                          @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType = '" + typeLiteral + "')";

                    ctr.Objects = this.Connection.Query<ObjectFacade>(query1).ToList();

                    foreach (var obj in ctr.Objects)
                    {
                        // Recounts the object's questions from the table and replaces the SQL
                        // QuestionCount, so OneQuestion is set only when exactly one exists.
                        var qst = this.Connection.Table<Question>().Where(x => x.ObjectId == obj.ObjectID.Value && x.LocalizationId == obj.LocationId && x.ControlId == obj.ControlId && x.QuestionType == type).ToList();

                        if (qst != null)
                        {
                            obj.QuestionCount = qst.Count;
                        }

                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = qst.FirstOrDefault();
                        }
                    }
                }

                // ToList returns a new list holding the same facade objects that were filled in
                // the loop.
                return resultList.ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Dimension-filtered sub-processes of a process at a location. Controls whose objects end
        /// up with no matching question are removed after the loop.
        /// </summary>
        public List<ControlObjectFacade> GetControlsByDims(List<string> typesList, long processId, long locationId, List<string> dimList)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var types = this.GetTypesString(typesList);
                var dims = this.GetTypesString(dimList);

                var dimsQuery = this.InToContainsLikeQueryConverter("DimName", dimList);

                // Reads every category whose DimName matches any term, across all controls and
                // locations.
                var categorySubQuery = $"SELECT * FROM Category WHERE ({dimsQuery})";


                // The category list is read once and its question ids are reused to filter each
                // object's questions in memory.
                var categoryList = this.Connection.Query<Category>(categorySubQuery);

                // A deferred projection over the loaded categories. It is enumerated again each
                // time the question filter below needs the ids, without another database read.
                var questionsIdsForObject = categoryList.Select(x => x.QuestionId);

                // Correlated on the object row itself, so QuestionCount is per object, location
                // and control. This count does not apply the dimension filter.
                var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = o.LocationId " 
                    + "AND ControlId = o.ControlId AND QuestionType IN " + types;

                string query = @"SELECT * FROM Control as c " +
                                        $"WHERE c.ParentControlId = {processId} AND c.ControlId IN " +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType IN " + types + ") Order By ControlName COLLATE NOCASE";

                // Materialised with ToList, because controls without matching questions are
                // removed from this list after the loop.
                var resultList = this.Connection.Query<ControlObjectFacade>(query).ToList();

                var emptyControlList = new List<ControlObjectFacade>();

                foreach (var ctr in resultList)
                {
                    // An object qualifies when it has a question of the types whose id appears in
                    // a matching category. The SQL count column is attached for the zero filter
                    // that follows.
                    var query1 = "SELECT o.*, (" + questionSubQuery + ") as QuestionCount FROM Object as o WHERE " + $"ControlId = {ctr.ControlId} AND LocationId = {locationId} AND ObjectID IN " +
                                                                                          @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + " AND QuestionsId IN " +
                                                                                          @"(SELECT QuestionId FROM Category WHERE (" + dimsQuery + ")))";

                    // Objects are dropped when the SQL count is zero and sorted by name in memory.
                    ctr.Objects = this.Connection.Query<ObjectFacade>(query1).Where(x => x.QuestionCount > 0).OrderBy(x => x.ObjectName).ToList();

                    int qstCount = 0;
                    foreach (var obj in ctr.Objects)
                    {
                        // Keeps only questions whose id belongs to a matching category. qst is
                        // therefore the dimension-filtered list that every count below uses.
                        var qst = this.Connection.Table<Question>().Where(x => x.ObjectId == obj.ObjectID.Value && x.LocalizationId == obj.LocationId && x.ControlId == obj.ControlId && typesList.Contains(x.QuestionType) && questionsIdsForObject.Contains(x.QuestionsID)).ToList();

                        obj.QuestionList = qst;

                        var questionsId = obj.QuestionList.Select(x => x.QuestionsID);

                        // Counts unlocked saved entries of the object's filtered questions at its
                        // own location and control.
                        obj.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            questionsId.Contains(x.QuestionsId) && x.ObjectId == obj.ObjectID &&
                            x.LocationId == obj.LocationId &&
                            x.ControlId == obj.ControlId && x.IsLocked == false && typesList.Contains(x.QuestionType));

                        if (qst != null)
                        {
                            obj.QuestionCount = qst.Count;
                        }

                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = qst.FirstOrDefault();
                        }

                        // Adds up the questions of all objects. A control with no matching
                        // question on any object is queued for removal.
                        qstCount += qst.Count;
                    }

                    if (qstCount == 0)
                    {
                        emptyControlList.Add(ctr);
                    }
                }

                // Removal runs after the loop, because removing from resultList while enumerating
                // it would throw.
                if (emptyControlList.Any())
                {
                    for (int i = 0; i < emptyControlList.Count; i++)
                    {
                        resultList.Remove(emptyControlList[i]);
                    }
                }

                // Controls keep the ControlName order of the query, and the objects inside each
                // are ordered by ObjectName.
                return resultList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// All-types form of the sub-process list at a location. Controls left without objects are
        /// filtered out at the end.
        /// </summary>
        public List<ControlObjectFacade> GetControls(List<string> typesList, long processId, long locationId)
        {
            // Assigned inside try and used only within it. The declaration sits outside only by
            // position, and nothing after finally reads it.
            string types;

            try
            {
                Constants.DbLock.WaitOne();
                types = this.GetTypesString(typesList);

                // The count takes location and control from the object row. The object query below
                // already limits both to the current child and locationId.
                var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = o.LocationId " 
                    + "AND ControlId = o.ControlId AND QuestionType IN " + types;

                var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} " 
                    + $"AND ControlId = o.ControlId AND QuestionType IN {types}";

                var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} " 
                    + $"AND ControlId = o.ControlId AND QuestionType IN {types}";

                // Children of processId with at least one question of the types anywhere.
                // locationId is applied only to their objects.
                string query = @"SELECT * FROM Control as c " +
                                        $"WHERE c.ParentControlId = {processId} AND c.ControlId IN " +
                                        @"(SELECT ControlId FROM Question WHERE ControlId = c.ControlId AND QuestionType IN " + types + ") Order By ControlName COLLATE NOCASE";

                var resultList = this.Connection.Query<ControlObjectFacade>(query).ToList();

                foreach (var ctr in resultList)
                {
                    // The saved count is built per control because it uses the sub-process id. The
                    // completed and required sums above use the object's control id.
                    var savedCount = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                                     + $"AND ControlId = {ctr.ControlId} AND QuestionType IN {types}";

                    // Selects the child's objects at locationId that have a question of the types,
                    // with the four count columns aliased onto ObjectFacade.
                    var query1 = $"SELECT o.*, (" + requiredSubQuery + ") as RequiredElements, (" + questionSubQuery + ") as QuestionCount, (" + completedSubQuery + ") as CompletedElements, (" + savedCount + ") as TemporaryCount FROM Object as o WHERE " + $"ControlId = {ctr.ControlId} AND LocationId = {locationId} AND ObjectID IN " +
                                                 @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                    ctr.Objects = this.Connection.Query<ObjectFacade>(query1).Where(x => x.QuestionCount > 0).OrderBy(x => x.ObjectName).ToList();

                    foreach (var obj in ctr.Objects)
                    {
                        // Loads the object's questions of the types for its own location and
                        // control. The size of this list replaces the SQL QuestionCount below.
                        var qst = this.Connection.Table<Question>().Where(x => x.ObjectId == obj.ObjectID.Value && x.LocalizationId == obj.LocationId && x.ControlId == obj.ControlId && typesList.Contains(x.QuestionType)).ToList();

                        obj.QuestionList = qst;

                        var questionsId = obj.QuestionList.Select(x => x.QuestionsID);

                        // questionsId limits the count to saved entries of these questions, and
                        // IsLocked == false leaves locked entries out.
                        obj.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            questionsId.Contains(x.QuestionsId) && x.ObjectId == obj.ObjectID &&
                            x.LocationId == obj.LocationId &&
                            x.ControlId == obj.ControlId && x.IsLocked == false && typesList.Contains(x.QuestionType));

                        if (qst != null)
                        {
                            obj.QuestionCount = qst.Count;
                        }

                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = qst.FirstOrDefault();
                        }
                        
                    }
                }

                // Drops controls whose object list ended up empty after the QuestionCount > 0
                // filter.
                resultList = resultList.Where(x => x.Objects != null && x.Objects.Any()).ToList();

                return resultList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Loads a process only if a Location row links it to the given location. Returns null
        /// otherwise.
        /// </summary>
        public ControlObjectFacade GetControl(string type, long processId, long locationId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var typeLiteral = type?.Replace("'", "''");

                // Every count is scoped to processId, locationId and the object row, with the type
                // as a single literal.
                var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} "
                                       + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                    + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} " 
                    + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                var savedQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                    + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                // The control must be listed in Location for this location id, so an unlinked
                // process yields null.
                string query = @"SELECT * FROM Control as c " +
                               $"WHERE c.ControlId = {processId} AND c.ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {locationId})"
                                + @" Order By ControlName COLLATE NOCASE";

                var resultList = this.Connection.Query<ControlObjectFacade>(query);

                // FirstOrDefault returns null when the process is not linked to locationId, and
                // the method then returns null.
                var result = resultList.FirstOrDefault();

                if (result != null)
                {
                    // Objects of the process at locationId with a question of the type. They keep
                    // the SQL order, and no QuestionCount filter is applied.
                    string query1 = "SELECT o.*, (" + requiredSubQuery + ") as RequiredElements, (" + questionSubQuery + ") as QuestionCount, (" + completedSubQuery + ") as CompletedElements, (" + savedQuery + ") as TemporaryCount FROM Object as o WHERE " + $"ControlId = {result.ControlId} AND LocationId = {locationId} AND ObjectID IN " +
                                                     @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType = '" + typeLiteral + "')";

                    result.Objects = this.Connection.Query<ObjectFacade>(query1).ToList();

                    foreach (var obj in result.Objects)
                    {
                        // The question is loaded only when the object has exactly one. Other
                        // objects keep OneQuestion unset.
                        if (obj.QuestionCount == 1)
                        {
                            // Queried only for objects whose count is exactly one. It matches on
                            // type, object, location and process, the same scope as the count.
                            obj.OneQuestion = this.Connection.Table<Question>()
                                .Where(x => x.QuestionType == type && x.ObjectId == obj.ObjectID.Value &&
                                            x.LocalizationId == locationId && x.ControlId == processId).FirstOrDefault();
                        }

                    }

                    return result;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Dimension-filtered single process at a location. Objects keep only questions whose ids
        /// appear in a matching category.
        /// </summary>
        public ControlObjectFacade GetControlByDims(List<string> typesList, long processId, long locationId, List<string> dimList)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var types = this.GetTypesString(typesList);
                var dims = this.GetTypesString(dimList);

                var dimsQuery = this.InToContainsLikeQueryConverter("DimName", dimList);

                var categorySubQuery = $"SELECT * FROM Category WHERE ({dimsQuery})";


                // Loaded once for the call. Its question ids restrict each object's question list
                // in the loop below.
                var categoryList = this.Connection.Query<Category>(categorySubQuery);

                var questionsIdsForObject = categoryList.Select(x => x.QuestionId);

                // Counts every question of the types for the object at this location and process,
                // without the dimension filter.
                var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} "
                                       + "AND ControlId = " + processId + " AND QuestionType IN " + types;

                // The process must be listed in Location for locationId. Otherwise result is null,
                // and the early return below still releases the lock through finally.
                string query = @"SELECT * FROM Control as c " +
                                        $"WHERE c.ControlId = {processId} AND c.ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {locationId})"
                                        + @" Order By ControlName COLLATE NOCASE";

                var result = this.Connection.Query<ControlObjectFacade>(query).FirstOrDefault();

                if (result == null)
                {
                    return null;
                }

                var query1 = "SELECT o.*, (" + questionSubQuery + ") as QuestionCount FROM Object as o WHERE " + $"ControlId = {result.ControlId} AND LocationId = {locationId} AND ObjectID IN " +
                                                                                      @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + " AND QuestionsId IN " +
                                                                                      @"(SELECT QuestionId FROM Category WHERE (" + dimsQuery + ")))";

                // Objects whose unfiltered count is zero are removed, and the remaining ones are
                // sorted by name before their questions are loaded.
                result.Objects = this.Connection.Query<ObjectFacade>(query1).Where(x => x.QuestionCount > 0).OrderBy(x => x.ObjectName).ToList();

                

                foreach (var obj in result.Objects)
                {
                    // Only questions of the types whose ids appear in a matching category, at the
                    // object's own location and control.
                    var qst = this.Connection.Table<Question>().Where(x =>  x.ObjectId == obj.ObjectID.Value && x.LocalizationId == obj.LocationId && x.ControlId == obj.ControlId && typesList.Contains(x.QuestionType) && questionsIdsForObject.Contains(x.QuestionsID)).ToList();

                    obj.QuestionList = qst;

                    var questionsId = obj.QuestionList.Select(x => x.QuestionsID);

                    // Counts unlocked saved entries of the filtered questions only, scoped to the
                    // same object, location and control.
                    obj.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                        questionsId.Contains(x.QuestionsId) && x.ObjectId == obj.ObjectID && x.LocationId == obj.LocationId &&
                        x.ControlId == obj.ControlId && x.IsLocked == false && typesList.Contains(x.QuestionType));

                    // Replaces the SQL count with the size of the dimension-filtered list.
                    obj.QuestionCount = obj.QuestionList.Count();

                    if (obj.QuestionCount == 1)
                    {
                        obj.OneQuestion = obj.QuestionList.FirstOrDefault();
                    }
                }

                return result;

            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// All-types single process at a location. Objects without matching questions are dropped
        /// and the remaining ones are ordered by name.
        /// </summary>
        public ControlObjectFacade GetControl(List<string> typesList, long processId, long locationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var types = this.GetTypesString(typesList);

                // All four counts are scoped to processId, locationId and the object, over the
                // whole list of types.
                var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} "
                                       + "AND ControlId = " + processId + " AND QuestionType IN " + types;

                var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                    + "AND ControlId = " + processId + " AND QuestionType IN " + types;

                var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {locationId} "
                    + "AND ControlId = " + processId + " AND QuestionType IN " + types;

                var savedQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {locationId} "
                    + "AND ControlId = " + processId + " AND QuestionType IN " + types;

                // A process not listed in Location for locationId yields no row, and the method
                // returns null.
                string query = @"SELECT * FROM Control as c " +
                                        $"WHERE c.ControlId = {processId} AND c.ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {locationId})"
                                        + @" Order By ControlName COLLATE NOCASE";

                var resultList = this.Connection.Query<ControlObjectFacade>(query);

                var result = resultList?.FirstOrDefault();

                if (result != null)
                {
                    // Objects of the process at locationId that have a question of one of the
                    // types, with the four counts as aliased columns.
                    string query1 = "SELECT o.*, (" + requiredSubQuery + ") as RequiredElements, (" + questionSubQuery + ") as QuestionCount, (" + completedSubQuery + ") as CompletedElements, (" + savedQuery + ") as TemporaryCount FROM Object as o WHERE " + $"ControlId = {result.ControlId} AND LocationId = {locationId} AND ObjectID IN " +
                                                     @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                    result.Objects = this.Connection.Query<ObjectFacade>(query1).Where(x => x.QuestionCount > 0).OrderBy(x => x.ObjectName).ToList();

                    foreach (var obj in result.Objects)
                    {
                        // Filters on the method's locationId and processId rather than on the
                        // object's fields. The object query has already limited the objects to
                        // those values.
                        var qst = this.Connection.Table<Question>().Where(x => typesList.Contains(x.QuestionType) && x.ObjectId == obj.ObjectID.Value && x.LocalizationId == locationId && x.ControlId == processId).ToList();

                        obj.QuestionList = qst;

                        var questionsId = obj.QuestionList.Select(x => x.QuestionsID);

                        // Counts unlocked saved entries for this object's loaded questions at the
                        // given location and process.
                        obj.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            questionsId.Contains(x.QuestionsId) && x.ObjectId == obj.ObjectID && x.LocationId == locationId &&
                            x.ControlId == processId && x.IsLocked == false && typesList.Contains(x.QuestionType));

                        

                        // Uses the SQL QuestionCount. Only the QuestionList comes from the table.
                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = obj.QuestionList.FirstOrDefault();
                        }
                    }

                    return result;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Builds warehouses from the organisation's locations that have a warehouse code.
        /// Duplicates are removed by comparing their ToString output.
        /// </summary>
        public List<Warehouse> GetWarehouses(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // The whole Location table is materialised before filtering, so the filter runs in
                // memory.
                var locationList = this.Connection.Table<Location>().ToList().Where(x => x.OrganisationId == organisationId && !string.IsNullOrEmpty(x.Warehouse)).ToList();

                // Each location row becomes a Warehouse, with the warehouse code as ExternalId and
                // the location's name and ids. Location holds a row per control, so one place can
                // produce identical warehouses before Distinct removes those with the same
                // ToString output.
                var result = locationList.Select(x => new Warehouse() { ExternalId = x.Warehouse, Name = x.LocationName, LocationId = x.LocationID.Value, OrganisationId = x.OrganisationId }).ToList().Distinct(new ToStringEqualityComparer<Warehouse>()).ToList();

                return result;
            }
            finally
            {
                Constants.DbLock.Release();
            }

        }

        /// <summary>
        /// Keeps a single warehouse per organisation by deleting the existing one before inserting.
        /// </summary>
        public void SetWarehouse(Warehouse warehouse)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Deletes the organisation's rows before inserting, so this method leaves one
                // warehouse row per organisation. The two statements share no transaction, so a
                // failed insert leaves the organisation without a warehouse.
                this.Connection.Table<Warehouse>().Delete(x => x.OrganisationId == warehouse.OrganisationId);
                // The insert goes through the table query's Connection property, which is the
                // repository's own connection.
                this.Connection.Table<Warehouse>().Connection.Insert(warehouse);

            }
            finally
            {

                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns the organisation's selected warehouse, or null when none has been set.
        /// </summary>
        public Warehouse GetWarehouse(long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // SetWarehouse keeps at most one row per organisation, so the first match is the
                // organisation's selected warehouse.
                var warehouse = this.Connection.Table<Warehouse>().FirstOrDefault(x => x.OrganisationId == organisationId);

                return warehouse;
            }
            finally
            {

                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Lists locations that keep at least one top-level control with a question or object
        /// carrying the scanned code at that location. Each control comes with its surviving
        /// children. The SQL counts are by type and location only. The barcode is applied
        /// afterwards in memory and overwrites QuestionCount and ObjectsCount. typesList must not
        /// be empty.
        /// </summary>
        public List<LocationFacade> GetLocationByQrBarcode(List<string> typesList, string qrBarcode)
        {
            try
            {
                Constants.DbLock.WaitOne();
                List<LocationFacade> list = new List<LocationFacade>();

                var types = this.GetTypesString(typesList);

                // Reads every location row, ordered by name ignoring ASCII case, before grouping
                // by id.
                var query = "SELECT * FROM Location Order By LocationName COLLATE NOCASE";

                // The Location table holds one row per control and location pair. Grouping by
                // LocationID keeps one row per place, the first in name order.
                var locationList = this.Connection.Query<LocationFacade>(query).GroupBy(x => x.LocationID).Select(x => x.First());

                // Each distinct location gets its own set of subqueries, because its id is spliced
                // into them as a number.
                foreach (var ctr in locationList)
                {
                    // QuestionCount is limited to this location through the question's
                    // LocalizationId column.
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocalizationId = {ctr.LocationID}";

                    // Counts every saved entry for the control at this location, locked or not.
                    // The loop below overwrites TemporaryCount with a count that also includes the
                    // parent's entries.
                    var questionSavedSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocationId = {ctr.LocationID}";

                    var objectSubQuery = $"SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId AND LocationId = {ctr.LocationID} AND "
                                         + $"ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types})";

                    var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND " +
                                            $"QuestionType IN {types} AND LocationId = {ctr.LocationID}";

                    var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND " +
                                           $"QuestionType IN {types} AND LocalizationId = {ctr.LocationID}";

                    // A child counts only if it has a question of these types anywhere and is also
                    // listed for this location.
                    var subControlCountQuery = $"SELECT COUNT(*) FROM Control WHERE ParentControlId = c.ControlId AND " +
                                               $"ControlId IN (SELECT ControlId FROM Question WHERE QuestionType IN {types}) AND " +
                                               $"ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {ctr.LocationID})";

                    // SQLite allows result-column aliases in WHERE, so SubProcessCount and
                    // QuestionCount here refer to the computed subqueries, not to table columns.
                    // This condition keeps top-level leaf controls with questions at this
                    // location.
                    var parentWhereQuery = @"SubProcessCount = 0 AND ParentControlId = 0 AND QuestionCount > 0";

                    // This condition keeps top-level controls that have at least one child with
                    // questions of these types assigned to this location.
                    var multipleSubQuery = @"c.ParentControlId = 0 AND SubProcessCount > 0";

                    // ORDER BY ControlName has no NOCASE here, so the column's own collation
                    // decides the order, unlike the name sorts elsewhere in this method.
                    var controlQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({subControlCountQuery}) as " +
                                       $"SubProcessCount, ({completedSubQuery}) as CompletedElements, ({questionSavedSubQuery}) as TemporaryCount, ({objectSubQuery}) as ObjectsCount FROM Control as c " +
                                       $"WHERE ({parentWhereQuery}) OR ({multipleSubQuery}) ORDER BY ControlName";

                    ctr.Controls = this.Connection.Query<ControlFacade>(controlQuery).ToList();

                    List<ControlFacade> controlsToRemove = new List<ControlFacade>();

                    

                    foreach (var c in ctr.Controls)
                    {
                        // Children are reloaded without the type or location filter.
                        // SubProcessCount is then reset to the raw child count and corrected after
                        // the unmatched children are removed.
                        var subQuery = $"SELECT * FROM Control WHERE ParentControlId={c.ControlId}";

                        c.SubControls = this.Connection.Query<ControlFacade>(subQuery).ToList();
                        // Until the removal step below, SubProcessCount equals the number of all
                        // children. Any control with children therefore enters the branch below.
                        c.SubProcessCount = c.SubControls.Count;

                        // LocationID is nullable on the facade, and .Value requires a value before
                        // copying it onto the control.
                        c.LocationId = ctr.LocationID.Value;

                        // Saved entries are counted for the control and for its parent, at this
                        // location, for the given types. The locked state does not matter here.
                        c.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                            t.LocationId == ctr.LocationID &&
                            (t.ControlId == c.ControlId || t.ControlId == c.ParentControlId) &&
                            typesList.Contains(t.QuestionType));

                        // Runs only when the control has children. A leaf goes straight to its own
                        // barcode questions and objects.
                        if (c.SubControls != null && c.SubProcessCount > 0)
                        {
                            List<ControlFacade> subList = new List<ControlFacade>();

                            foreach (var subcontrol in c.SubControls)
                            {
                                subcontrol.LocationId = ctr.LocationID.Value;

                                // Counts saved entries of the child and of its parent, because
                                // both ControlIds are accepted, at this location and for these
                                // types.
                                subcontrol.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                                    t.LocationId == ctr.LocationID && (t.ControlId == subcontrol.ControlId || t.ControlId == subcontrol.ParentControlId) &&
                                    typesList.Contains(t.QuestionType));

                                // Only questions carrying the scanned barcode at this location
                                // count. The SQL QuestionCount is replaced by this list's size.
                                var qstList = this.Connection.Table<Question>().Where(x => x.ControlId == subcontrol.ControlId && x.QRBarCode == qrBarcode && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType)).ToList();

                                subcontrol.Questions = qstList;
                                subcontrol.QuestionCount = qstList.Count;

                                // qrBarcode is bound through the "?" parameter, so it is not
                                // spliced into the SQL text.
                                var objectQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + subcontrol.ControlId + " AND " + "QRBarCode = ? AND " + $"LocationId = {ctr.LocationID} AND " +
                                                  @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                                // ObjectsCount is replaced by the size of this barcode-filtered
                                // list, just as QuestionCount was replaced above.
                                var objectList = this.Connection.Query<Object>(objectQuery, qrBarcode).ToList();

                                subcontrol.Objects = objectList;
                                subcontrol.ObjectsCount = objectList.Count;


                                if (subcontrol.QuestionCount == 1)
                                {
                                    subcontrol.OneQuestion = qstList.FirstOrDefault();
                                }
                                else if (subcontrol.ObjectsCount == 1)
                                {
                                    subcontrol.OneObject = objectList.FirstOrDefault();
                                }

                                // A child with neither a barcode question nor a barcode object is
                                // removed. SubProcessCount is then recomputed so the parent test
                                // below sees the remaining children.
                                if (subcontrol.QuestionCount == 0 && subcontrol.ObjectsCount == 0)
                                {
                                    subList.Add(subcontrol);
                                }

                            }

                            if (subList.Count > 0)
                            {
                                for (int j = 0; j < subList.Count; j++)
                                {
                                    c.SubControls.Remove(subList[j]);
                                }
                                // Example: three children, of which only one has barcode rows,
                                // leave SubProcessCount at 1. The parent then survives the removal
                                // test below even with no barcode rows of its own.
                                c.SubProcessCount = c.SubControls.Count;
                            }
                        }

                        // The control's own questions are limited to the barcode and this
                        // location, and their count replaces the SQL QuestionCount.
                        var qstList1 = this.Connection.Table<Question>().Where(x => x.ControlId == c.ControlId && x.QRBarCode == qrBarcode && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType)).ToList();

                        c.Questions = qstList1;
                        c.QuestionCount = qstList1.Count;

                        // Same object filter as for the children, with the barcode bound through
                        // the single placeholder and the ids spliced in.
                        var objectQuery1 = $"SELECT * FROM Object as o WHERE o.ControlId = {c.ControlId} AND QRBarCode = ? AND LocationId = {ctr.LocationID} AND " +
                                          $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                        var objectList1 = this.Connection.Query<Object>(objectQuery1, qrBarcode).ToList();

                        c.Objects = objectList1;
                        c.ObjectsCount = objectList1.Count;

                        if (c.QuestionCount == 1)
                        {
                            c.OneQuestion = qstList1.FirstOrDefault();
                        }
                        else if (c.ObjectsCount == 1)
                        {
                            c.OneObject = objectList1.FirstOrDefault();
                        }

                        // A control is dropped only when it has no barcode questions, no barcode
                        // objects and no remaining children.
                        if (c.QuestionCount == 0 && c.ObjectsCount == 0 && c.SubProcessCount == 0)
                        {
                            controlsToRemove.Add(c);
                        }
                    }

                    if (controlsToRemove.Count > 0)
                    {
                        for (int i = 0; i < controlsToRemove.Count; i++)
                        {
                            ctr.Controls.Remove(controlsToRemove[i]);
                        }
                    }

                    // A location appears only if at least one control survived the barcode filter.
                    if (ctr.Controls.Count > 0)
                    {
                        list.Add(ctr);
                    }
                }

                // Locations appear in LocationName order, each carrying only its surviving
                // controls.
                return list;
            }
            finally
            {

                Constants.DbLock.Release();
            }

        }

        /// <summary>
        /// Dimension-filtered form of the location list. A location is considered only if some
        /// category row there matches a term, and it is returned only when it keeps a control and a
        /// non-zero question total. typesList and dimList must both be non-empty.
        /// </summary>
        public List<LocationFacade> GetLocationByDims(List<string> typesList, List<string> dimList)
        {
            try
            {
                Constants.DbLock.WaitOne();

                List<LocationFacade> list = new List<LocationFacade>();

                var types = this.GetTypesString(typesList);
                var dims = this.GetTypesString(dimList);

                var dimsQuery = this.InToContainsLikeQueryConverter("DimName", dimList);

                // Only locations with a category whose DimName matches one of the terms are
                // considered.
                var locationQuery = $"SELECT * FROM Location WHERE LocationId IN (SELECT LocationId FROM Category WHERE ({dimsQuery})) Order By LocationName COLLATE NOCASE";

                // GroupBy keeps the first row per LocationID in name order. The ControlId on that
                // row seeds the starting question count below.
                var locationList = this.Connection.Query<LocationFacade>(locationQuery).GroupBy(x => x.LocationID).Select(x => x.First()).ToList();

                foreach (var ctr in locationList)
                {
                    // A question counts only if its category at this same location matches a term.
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocalizationId = {ctr.LocationID} AND QuestionsId IN " +
                                        $"(SELECT QuestionId FROM Category WHERE LocationId = {ctr.LocationID} AND ({dimsQuery}))";

                    // An object counts when one of its questions of the types has a matching
                    // category at this same location.
                    var objectSubQuery = $"SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId AND LocationId = {ctr.LocationID} AND "
                                         + $"ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types} AND QuestionsId IN " +
                                         $"(SELECT QuestionId FROM Category WHERE LocationId = {ctr.LocationID} AND ({dimsQuery})))";

                    // Unlike the other location lists, a child also needs a category row with a
                    // matching DimName, at any location.
                    var subControlCountQuery = $"SELECT COUNT(*) FROM Control WHERE ParentControlId = c.ControlId AND " +
                                               $"ControlId IN (SELECT ControlId FROM Question WHERE QuestionType IN {types}) AND " +
                                               $"ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {ctr.LocationID}) AND " +
                                               $"ControlId IN (SELECT ControlId FROM Category WHERE ({dimsQuery}))";

                    var parentWhereQuery = @"SubProcessCount = 0 AND ParentControlId = 0 AND QuestionCount > 0";

                    var multipleSubQuery = @"c.ParentControlId = 0 AND SubProcessCount > 0";

                    // Only QuestionCount, SubProcessCount and ObjectsCount are computed in SQL
                    // here. TemporaryCount is set in the loop, and the completed and required sums
                    // are not selected.
                    var controlQuery = $"SELECT c.*, ({questionSubQuery}) as QuestionCount, ({subControlCountQuery}) as " +
                                       $"SubProcessCount, ({objectSubQuery}) as ObjectsCount FROM Control as c " +
                                       $"WHERE ({parentWhereQuery}) OR ({multipleSubQuery}) ORDER BY ControlName";

                    ctr.Controls = this.Connection.Query<ControlFacade>(controlQuery).ToList();

                    // All matching categories at every location. Their question ids feed the
                    // filter of the starting count.
                    var categoryQuery = $"SELECT * FROM Category WHERE ({dimsQuery})";

                    var categoryList = this.Connection.Query<Category>(categoryQuery).ToList();

                    var categoryQuestionIdList = categoryList.Select(x => x.QuestionId).ToList();

                    // Starts the total from questions of the kept row's ControlId at this location
                    // that belong to a matching category.
                    var questionList = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType) && categoryQuestionIdList.Contains(x.QuestionsID)).ToList();

                    long qstCount = questionList.Count;

                    foreach (var c in ctr.Controls)
                    {
                        var subQuery = $"SELECT * FROM Control WHERE ParentControlId={c.ControlId}";

                        c.SubControls = this.Connection.Query<ControlFacade>(subQuery).ToList();
                        // SubProcessCount first counts every child. It is recomputed after
                        // children without matching questions are removed.
                        c.SubProcessCount = c.SubControls.Count;

                        c.LocationId = ctr.LocationID.Value;

                        c.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                            t.LocationId == ctr.LocationID &&
                            (t.ControlId == c.ControlId || t.ControlId == c.ParentControlId) &&
                            typesList.Contains(t.QuestionType));

                        if (c.SubControls != null && c.SubProcessCount > 0)
                        {
                            List<ControlFacade> subList = new List<ControlFacade>();

                            foreach (var subcontrol in c.SubControls)
                            {
                                subcontrol.LocationId = ctr.LocationID.Value;

                                subcontrol.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                                    t.LocationId == ctr.LocationID && (t.ControlId == subcontrol.ControlId || t.ControlId == subcontrol.ParentControlId) &&
                                    typesList.Contains(t.QuestionType));

                                // Uses subcontrol.LocationId, assigned a few lines above, so that
                                // assignment must stay before this query is built.
                                var subQuestionQuery = $"SELECT * FROM Question WHERE LocalizationId = {subcontrol.LocationId} " +
                                                       $"AND ControlId = {subcontrol.ControlId} AND QuestionType IN {types} AND QuestionsId IN " +
                                                       $"(SELECT QuestionId FROM Category WHERE ({dimsQuery}))";

                                // The child's objects are filtered by type and location only, not
                                // by dimension.
                                var subObjectQuery = $"SELECT * FROM Object as o WHERE o.ControlId = {subcontrol.ControlId} AND LocationId = {ctr.LocationID} AND " +
                                                 $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                                var subQuestionList = this.Connection.Query<Question>(subQuestionQuery).ToList();

                                subcontrol.Questions = subQuestionList;
                                subcontrol.QuestionCount = subQuestionList.Count;

                                // Child question counts add to the location total that decides
                                // whether the location is listed.
                                qstCount += subcontrol.QuestionCount;

                                // Loaded after the question count was added, so objects never
                                // change the location total.
                                var subObjectList = this.Connection.Query<Object>(subObjectQuery).ToList();

                                subcontrol.Objects = subObjectList;
                                subcontrol.ObjectsCount = subObjectList.Count;

                                if (subcontrol.QuestionCount == 1)
                                {
                                    subcontrol.OneQuestion = subcontrol.Questions.FirstOrDefault();
                                }
                                else if (subcontrol.ObjectsCount == 1)
                                {
                                    subcontrol.OneObject = subObjectList.FirstOrDefault();
                                }

                                // In this dimension view a child is dropped when it has no
                                // matching questions, even if it has objects.
                                if (subcontrol.QuestionCount == 0)
                                {
                                    subList.Add(subcontrol);
                                }
                            }

                            if (subList.Count > 0)
                            {
                                for (int j = 0; j < subList.Count; j++)
                                {
                                    c.SubControls.Remove(subList[j]);
                                }
                                c.SubProcessCount = c.SubControls.Count;
                            }
                        }

                        // The parent's own questions here are filtered by type and location only.
                        // c.QuestionCount keeps its SQL value and is not replaced.
                        var questions = this.Connection.Table<Question>().Where(x => x.ControlId == c.ControlId && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType)).ToList();

                        c.Questions = questions;

                        var objectQuery = $"SELECT * FROM Object as o WHERE o.ControlId = {c.ControlId} AND LocationId = {ctr.LocationID} AND " +
                                          $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                        var objectList1 = this.Connection.Query<Object>(objectQuery).ToList();

                        c.Objects = objectList1;

                        if (c.QuestionCount == 1)
                        {
                            c.OneQuestion = questions.FirstOrDefault();
                        }
                        else if (c.ObjectsCount == 1)
                        {
                            c.OneObject = objectList1.FirstOrDefault();
                        }

                        // Adds the parent's own questions at this location to the running total
                        // that the check after the loop reads.
                        qstCount += questions.Count;

                        // A leaf control counts its own saved entries, while a control with
                        // children counts only its children's. Example: children 11 and 12 give
                        // controlsId [11, 12].
                        var controlsId = c.SubProcessCount == 0 ? new List<long> { c.ControlId } : c.SubControls.Select(x => x.ControlId).ToList();

                        // SavedCount counts only unlocked entries, unlike TemporaryCount, which
                        // ignores the locked state.
                        c.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.LocationId == ctr.LocationID && controlsId.Contains(x.ControlId) && x.IsLocked == false && typesList.Contains(x.QuestionType));
                    }

                    // A location needs both a surviving control and at least one matching question
                    // counted across controls and children.
                    if (ctr.Controls.Count > 0 && qstCount > 0)
                    {
                        list.Add(ctr);
                    }
                }

                return list;
            }
            finally
            {

                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Location list over all types in typesList, with no barcode or dimension filter. Each
        /// location carries its qualifying top-level controls, their children with questions or
        /// objects there, and per-control saved counts. A location is listed only when it keeps a
        /// control and a non-zero question total.
        /// </summary>
        public List<LocationFacade> GetLocation(List<string> typesList)
        {
            try
            {
                Constants.DbLock.WaitOne();
                List<LocationFacade> list = new List<LocationFacade>();

                var types = this.GetTypesString(typesList);
                var query = "SELECT * FROM Location Order By LocationName COLLATE NOCASE";

                var locationList = this.Connection.Query<LocationFacade>(query).GroupBy(x => x.LocationID).Select(x => x.First());

                foreach (var ctr in locationList)
                {
                    // Counts are per control and restricted to this location through
                    // LocalizationId on Question and LocationId on Temporary and Object.
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocalizationId = {ctr.LocationID}";

                    var questionSavedSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocationId = {ctr.LocationID}";

                    var objectSubQuery = $"SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId AND LocationId = {ctr.LocationID} AND "
                                         + $"ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types})";

                    var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND " +
                                            $"QuestionType IN {types} AND LocationId = {ctr.LocationID}";

                    var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND " +
                                           $"QuestionType IN {types} AND LocalizationId = {ctr.LocationID}";

                    var subControlCountQuery = $"SELECT COUNT(*) FROM Control WHERE ParentControlId = c.ControlId AND " +
                                               $"ControlId IN (SELECT ControlId FROM Question WHERE QuestionType IN {types}) AND " +
                                               $"ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {ctr.LocationID})";

                    var parentWhereQuery = @"SubProcessCount = 0 AND ParentControlId = 0 AND QuestionCount > 0";

                    var multipleSubQuery = @"c.ParentControlId = 0 AND SubProcessCount > 0";

                    // The WHERE clause reads the SubProcessCount and QuestionCount aliases, as in
                    // GetLocationByQrBarcode. Leaf controls need questions at this location, and
                    // parents need a qualifying child.
                    var controlQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({subControlCountQuery}) as " +
                                       $"SubProcessCount, ({completedSubQuery}) as CompletedElements, ({questionSavedSubQuery}) as TemporaryCount, ({objectSubQuery}) as ObjectsCount FROM Control as c " +
                                       $"WHERE ({parentWhereQuery}) OR ({multipleSubQuery}) ORDER BY ControlName";

                    ctr.Controls = this.Connection.Query<ControlFacade>(controlQuery).ToList();

                    // The starting count comes from the control row that was kept for this
                    // location by the grouping above. The per-control loop then adds its own
                    // counts.
                    var qstCount = this.Connection.Table<Question>().Where(x => x.ControlId == ctr.ControlId && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType)).ToList().Count;

                    foreach (var c in ctr.Controls)
                    {
                        var subQuery = $"SELECT * FROM Control WHERE ParentControlId={c.ControlId}";

                        c.SubControls = this.Connection.Query<ControlFacade>(subQuery).ToList();
                        // Reset to the number of all children. Only children without questions and
                        // objects here are removed below, and the count is then recomputed.
                        c.SubProcessCount = c.SubControls.Count;

                        c.LocationId = ctr.LocationID.Value;

                        // Counts saved entries of this control or its parent at the location for
                        // the types, whether or not they are locked.
                        c.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                            t.LocationId == ctr.LocationID &&
                            (t.ControlId == c.ControlId || t.ControlId == c.ParentControlId) &&
                            typesList.Contains(t.QuestionType));

                        if (c.SubControls != null && c.SubProcessCount > 0)
                        {
                            List<ControlFacade> subList = new List<ControlFacade>();

                            foreach (var subcontrol in c.SubControls)
                            {
                                subcontrol.LocationId = ctr.LocationID.Value;

                                subcontrol.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                                    t.LocationId == ctr.LocationID && (t.ControlId == subcontrol.ControlId || t.ControlId == subcontrol.ParentControlId) &&
                                    typesList.Contains(t.QuestionType));

                                // The child's questions at this location. Their count replaces the
                                // SQL value and is added to the location total.
                                var subQuestionList = this.Connection.Table<Question>().Where(x => x.ControlId == subcontrol.ControlId && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType)).ToList();

                                subcontrol.Questions = subQuestionList;
                                subcontrol.QuestionCount = subQuestionList.Count;

                                qstCount += subQuestionList.Count;

                                // Objects at this location with a question of one of the types.
                                // Their number replaces the child's SQL ObjectsCount.
                                var subObjectQuery = $"SELECT * FROM Object as o WHERE o.ControlId = {subcontrol.ControlId} AND LocationId = {ctr.LocationID} AND " +
                                                      $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                                var subObjectList = this.Connection.Query<Object>(subObjectQuery).ToList();

                                subcontrol.Objects = subObjectList;
                                subcontrol.ObjectsCount = subObjectList.Count;


                                if (subcontrol.QuestionCount == 1)
                                {
                                    subcontrol.OneQuestion = subQuestionList.FirstOrDefault();
                                }
                                else if (subcontrol.ObjectsCount == 1)
                                {
                                    subcontrol.OneObject = subObjectList.FirstOrDefault();
                                }

                                if (subcontrol.QuestionCount == 0 && subcontrol.ObjectsCount == 0)
                                {
                                    subList.Add(subcontrol);
                                }
                            }

                            if (subList.Count > 0)
                            {
                                for (int j = 0; j < subList.Count; j++)
                                {
                                    c.SubControls.Remove(subList[j]);
                                }
                                c.SubProcessCount = c.SubControls.Count;
                            }
                        }

                        // Loads the control's own questions at this location. c.QuestionCount
                        // keeps the SQL value, and the OneQuestion test below reads that value.
                        var questions = this.Connection.Table<Question>().Where(x => x.ControlId == c.ControlId && x.LocalizationId == ctr.LocationID && typesList.Contains(x.QuestionType)).ToList();

                        c.Questions = questions;

                        var objectQuery = $"SELECT * FROM Object as o WHERE o.ControlId = {c.ControlId} AND LocationId = {ctr.LocationID} AND " +
                                          $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                        var objectList1 = this.Connection.Query<Object>(objectQuery).ToList();

                        c.Objects = objectList1;

                        if (c.QuestionCount == 1)
                        {
                            c.OneQuestion = questions.FirstOrDefault();
                        }
                        else if (c.ObjectsCount == 1)
                        {
                            c.OneObject = objectList1.FirstOrDefault();
                        }

                        // Example: a parent with 2 own questions and one child with 3 raises
                        // qstCount by 5 for this control.
                        qstCount += questions.Count;

                        // Same choice as in GetLocationByDims: a leaf uses its own id, a parent
                        // uses its children's ids.
                        var controlsId = c.SubProcessCount == 0 ? new List<long> { c.ControlId } : c.SubControls.Select(x => x.ControlId).ToList();

                        // Counts unlocked entries at this location whose ControlId is in
                        // controlsId and whose type is requested.
                        c.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.LocationId == ctr.LocationID && controlsId.Contains(x.ControlId) && x.IsLocked == false && typesList.Contains(x.QuestionType));
                    }

                    // Same rule as the other location lists: at least one control and a non-zero
                    // question total.
                    if (ctr.Controls.Count > 0 && qstCount > 0)
                    {
                        list.Add(ctr);
                    }
                }

                return list;
            }
            finally
            {

                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Single-location form of GetLocation(List&lt;string&gt;). Returns null when the location
        /// id is unknown.
        /// </summary>
        public LocationFacade GetLocation(long locationId, List<string> typesList)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var types = GetTypesString(typesList);
                // Takes the first Location row for the id. Its ControlId seeds the question total,
                // like the grouped row in the list form.
                var query = $"SELECT * FROM Location WHERE LocationID = {locationId}";

                var result = this.Connection.Query<LocationFacade>(query).FirstOrDefault();

                if (result != null)
                {
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocalizationId = {result.LocationID}";

                    var questionSavedSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ControlId = c.ControlId AND QuestionType IN {types} AND LocationId = {result.LocationID}";

                    var objectSubQuery = $"SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId AND LocationId = {result.LocationID} AND "
                                         + $"ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType IN {types})";

                    var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND " +
                                            $"QuestionType IN {types} AND LocationId = {result.LocationID}";

                    var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND " +
                                           $"QuestionType IN {types} AND LocalizationId = {result.LocationID}";

                    var subControlCountQuery = $"SELECT COUNT(*) FROM Control WHERE ParentControlId = c.ControlId AND " +
                                               $"ControlId IN (SELECT ControlId FROM Question WHERE QuestionType IN {types}) AND " +
                                               $"ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {result.LocationID})";

                    var parentWhereQuery = @"SubProcessCount = 0 AND ParentControlId = 0 AND QuestionCount > 0";

                    var multipleSubQuery = @"c.ParentControlId = 0 AND SubProcessCount > 0";

                    var controlQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({subControlCountQuery}) as " +
                                       $"SubProcessCount, ({completedSubQuery}) as CompletedElements, ({questionSavedSubQuery}) as TemporaryCount, ({objectSubQuery}) as ObjectsCount FROM Control as c " +
                                       $"WHERE ({parentWhereQuery}) OR ({multipleSubQuery}) ORDER BY ControlName";

                    result.Controls = this.Connection.Query<ControlFacade>(controlQuery).ToList();

                    var qstCount = this.Connection.Table<Question>().Where(x => x.ControlId == result.ControlId && x.LocalizationId == result.LocationID && typesList.Contains(x.QuestionType)).ToList().Count;

                    foreach (var c in result.Controls)
                    {
                        // Every child is reloaded without filters, then reduced to those with
                        // questions or objects at this location.
                        var subQuery = $"SELECT * FROM Control WHERE ParentControlId={c.ControlId}";

                        c.SubControls = this.Connection.Query<ControlFacade>(subQuery).ToList();
                        c.SubProcessCount = c.SubControls.Count;

                        c.LocationId = result.LocationID.Value;

                        c.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                            t.LocationId == result.LocationID &&
                            (t.ControlId == c.ControlId || t.ControlId == c.ParentControlId) &&
                            typesList.Contains(t.QuestionType));

                        if (c.SubControls != null && c.SubProcessCount > 0)
                        {
                            List<ControlFacade> subList = new List<ControlFacade>();

                            foreach (var subcontrol in c.SubControls)
                            {
                                subcontrol.LocationId = result.LocationID.Value;

                                subcontrol.TemporaryCount = this.Connection.Table<Temporary>().Count(t =>
                                    t.LocationId == result.LocationID && (t.ControlId == subcontrol.ControlId || t.ControlId == subcontrol.ParentControlId) &&
                                    typesList.Contains(t.QuestionType));

                                var subQuestionList = this.Connection.Table<Question>().Where(x => x.ControlId == subcontrol.ControlId && x.LocalizationId == result.LocationID && typesList.Contains(x.QuestionType)).ToList();

                                subcontrol.Questions = subQuestionList;
                                subcontrol.QuestionCount = subQuestionList.Count;

                                qstCount += subQuestionList.Count;

                                var subObjectQuery = $"SELECT * FROM Object as o WHERE o.ControlId = {subcontrol.ControlId} AND LocationId = {result.LocationID} AND " +
                                                      $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                                var subObjectList = this.Connection.Query<Object>(subObjectQuery).ToList();

                                subcontrol.Objects = subObjectList;
                                subcontrol.ObjectsCount = subObjectList.Count;


                                if (subcontrol.QuestionCount == 1)
                                {
                                    subcontrol.OneQuestion = subQuestionList.FirstOrDefault();
                                }
                                else if (subcontrol.ObjectsCount == 1)
                                {
                                    subcontrol.OneObject = subObjectList.FirstOrDefault();
                                }

                                if (subcontrol.QuestionCount == 0 && subcontrol.ObjectsCount == 0)
                                {
                                    subList.Add(subcontrol);
                                }
                            }

                            if (subList.Count > 0)
                            {
                                for (int j = 0; j < subList.Count; j++)
                                {
                                    c.SubControls.Remove(subList[j]);
                                }
                                c.SubProcessCount = c.SubControls.Count;
                            }
                        }

                        var questions = this.Connection.Table<Question>().Where(x => x.ControlId == c.ControlId && x.LocalizationId == result.LocationID && typesList.Contains(x.QuestionType)).ToList();

                        c.Questions = questions;

                        var objectQuery = $"SELECT * FROM Object as o WHERE o.ControlId = {c.ControlId} AND LocationId = {result.LocationID} AND " +
                                          $"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN {types})";

                        var objectList1 = this.Connection.Query<Object>(objectQuery).ToList();

                        c.Objects = objectList1;

                        if (c.QuestionCount == 1)
                        {
                            c.OneQuestion = questions.FirstOrDefault();
                        }
                        else if (c.ObjectsCount == 1)
                        {
                            c.OneObject = objectList1.FirstOrDefault();
                        }

                        qstCount += questions.Count;

                        var controlsId = c.SubProcessCount == 0 ? new List<long> { c.ControlId } : c.SubControls.Select(x => x.ControlId).ToList();

                        c.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            x.LocationId == result.LocationID && controlsId.Contains(x.ControlId) && x.IsLocked == false && typesList.Contains(x.QuestionType));
                    }

                    // The location is returned whenever its id exists, even when no control
                    // remains in result.Controls.
                    return result;
                }

                return null;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Single-type form of the location list. It only fills OneQuestion or OneObject, and
        /// OneObject is filled only when there is not exactly one question.
        /// </summary>
        public List<LocationFacade> GetLocation(string type)
        {
            try
            {
                Constants.DbLock.WaitOne();
                List<LocationFacade> list = new List<LocationFacade>();
                // Doubles single quotes so the type can sit inside a SQL string literal. Example:
                // O'Neil becomes O''Neil. A null type becomes an empty literal.
                var typeLiteral = type?.Replace("'", "''");
                var query = "SELECT * FROM Location Order By LocationName COLLATE NOCASE";

                var locationList = this.Connection.Query<LocationFacade>(query).GroupBy(x => x.LocationID).Select(x => x.First());

                foreach (var ctr in locationList)
                {
                    // Single-type count at this location. The type is one quoted literal, so only
                    // exact matches are counted.
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ControlId = c.ControlId AND QuestionType = '{typeLiteral}' AND LocalizationId = {ctr.LocationID}";

                    var questionSavedSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ControlId = c.ControlId AND QuestionType = '{typeLiteral}' AND LocationId = {ctr.LocationID}";

                    var objectSubQuery = $"SELECT COUNT(*) FROM Object WHERE ControlId = c.ControlId AND LocationId = {ctr.LocationID} AND "
                                         + $"ObjectID IN (SELECT ObjectId FROM Question WHERE QuestionType = '{typeLiteral}')";

                    var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ControlId = c.ControlId AND " +
                                            $"QuestionType = '{typeLiteral}' AND LocationId = {ctr.LocationID}";

                    var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ControlId = c.ControlId AND " +
                                           $"QuestionType = '{typeLiteral}' AND LocalizationId = {ctr.LocationID}";

                    // Children count only if they have a question of this type and are linked to
                    // this location in Location.
                    var subControlCountQuery = $"SELECT COUNT(*) FROM Control WHERE ParentControlId = c.ControlId AND " +
                                               $"ControlId IN (SELECT ControlId FROM Question WHERE QuestionType = '{typeLiteral}') AND " +
                                               $"ControlId IN (SELECT ControlId FROM Location WHERE LocationID = {ctr.LocationID})";

                    var parentWhereQuery = @"SubProcessCount = 0 AND ParentControlId = 0 AND QuestionCount > 0";

                    var multipleSubQuery = @"c.ParentControlId = 0 AND SubProcessCount > 0";

                    // The WHERE clause uses the computed aliases as in the list overloads, so a
                    // leaf control needs a question of the type at this location.
                    var controlQuery = $"SELECT c.*, ({requiredSubQuery}) as RequiredElements, ({questionSubQuery}) as QuestionCount, ({subControlCountQuery}) as " +
                                       $"SubProcessCount, ({completedSubQuery}) as CompletedElements, ({questionSavedSubQuery}) as TemporaryCount, ({objectSubQuery}) as ObjectsCount FROM Control as c " +
                                       $"WHERE ({parentWhereQuery}) OR ({multipleSubQuery}) ORDER BY ControlName";

                    ctr.Controls = this.Connection.Query<ControlFacade>(controlQuery).ToList();

                    // Controls get no children, questions or object lists here. Only one of the
                    // two single-item properties is filled.
                    foreach (var c in ctr.Controls)
                    {
                        if (c.QuestionCount == 1)
                        {
                            // Compares with the raw type. SQLite-net binds this comparison as a
                            // parameter, so it needs no escaping.
                            c.OneQuestion = this.Connection.Table<Question>().Where(x => x.ControlId == c.ControlId && x.LocalizationId == ctr.LocationID && x.QuestionType == type).FirstOrDefault();
                        }
                        else if (c.ObjectsCount == 1)
                        {
                            // Reached only when the control does not have exactly one question and
                            // has exactly one object at this location.
                            string typeSubQuery = @"SELECT * FROM Object as o WHERE o.ControlId = " + c.ControlId + " AND " +
                                                  $"LocationId = {ctr.LocationID} AND " +
                                                  @"o.ObjectID IN (SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType = '" + typeLiteral + "')";

                            c.OneObject = this.Connection.Query<Object>(typeSubQuery).FirstOrDefault();
                        }
                    }

                    // Unlike the list-based overloads, a location is kept here as soon as it has
                    // any control, with no question total check.
                    if (ctr.Controls.Count > 0)
                    {
                        list.Add(ctr);
                    }
                }

                return list;
            }
            finally
            {

                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Lists a process's locations that have questions of the type, each with its objects and
        /// the per-object counts.
        /// </summary>
        public List<LocationObjectFacade> GetLocations(long processId, string type)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var typeLiteral = type?.Replace("'", "''");
                // Only locations that have a question of this type are listed. Location rows are
                // per control, so one row per location id is kept below.
                var query = $"SELECT * FROM Location WHERE ControlId = {processId} AND LocationID IN" +
                            @"(SELECT LocalizationId FROM Question WHERE QuestionType = '" + typeLiteral + "') Order By LocationName COLLATE NOCASE";

                // resultList is a deferred GroupBy over rows already loaded into a list. The
                // foreach and the final ToList enumerate it separately. Because First picks the
                // same row objects each time, the Objects set in the loop survive into the
                // returned list.
                var resultList = this.Connection.Query<LocationObjectFacade>(query).GroupBy(x => x.LocationID).Select(x => x.First());

                foreach (var loc in resultList)
                {
                    // Counts are scoped to processId, this location and the object row, for the
                    // single type.
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {loc.LocationID} " + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                    var savedQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {loc.LocationID} " + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                    var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {loc.LocationID} " + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                    var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {loc.LocationID} " + "AND ControlId = " + processId + " AND QuestionType = '" + typeLiteral + "'";

                    // All counts are scoped to the same process, location and object. An object is
                    // listed only if it has a question of this type.
                    var query1 = "SELECT o.*, (" + requiredSubQuery + ") as RequiredElements, (" + questionSubQuery + ") as QuestionCount, (" + completedSubQuery + ") as CompletedElements, (" + savedQuery + ") as TemporaryCount FROM Object as o WHERE " +
                                 $"o.ControlId = {processId} AND LocationId = {loc.LocationID} AND o.ObjectID IN " + @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType = '" + typeLiteral + "')";

                    // Objects keep the order in which SQLite returns them, because the object
                    // query has no ORDER BY.
                    loc.Objects = this.Connection.Query<ObjectFacade>(query1).ToList();

                    foreach (var obj in loc.Objects)
                    {

                        // Only objects with a single question get OneQuestion. The others carry
                        // only the counts.
                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = this.Connection.Table<Question>().Where(x => x.QuestionType == type && x.ObjectId == obj.ObjectID.Value && x.LocalizationId == loc.LocationID && x.ControlId == processId).FirstOrDefault();
                        }

                    }
                }

                return resultList.ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Dimension-filtered locations of a process. A location is listed only if one of its
        /// categories matches a term and belongs to a question of these types at that location.
        /// </summary>
        public List<LocationObjectFacade> GetLocationsByDims(long processId, List<string> typesList, List<string> dimList)
        {
            try
            {
                Constants.DbLock.WaitOne();

                var types = this.GetTypesString(typesList);
                var dims = this.GetTypesString(dimList);

                var dimsQuery = this.InToContainsLikeQueryConverter("DimName", dimList);

                // Correlated on the outer location row, so both the category and its question must
                // be at that same location.
                var locationListQuery = $"SELECT l.* FROM Location as l WHERE ControlId = {processId} AND LocationId IN " +
                                    @"(SELECT LocationId FROM Category WHERE l.LocationId = LocationId AND (" + dimsQuery + ") AND QuestionId IN (SELECT QuestionsId FROM Question WHERE QuestionType IN " + types + " AND LocalizationId = l.LocationId)) " +
                    "Order By LocationName COLLATE NOCASE";

                // ToList materialises the grouped rows, so the loop and the return work on one
                // fixed list.
                var resultList = this.Connection.Query<LocationObjectFacade>(locationListQuery).GroupBy(x => x.LocationID).Select(x => x.First()).ToList();

                foreach (var loc in resultList)
                {
                    // loc.ControlId equals processId, since the location query filtered on it.
                    // Objects qualify through a matching category whose question has a requested
                    // type.
                    var query1 = $"SELECT * FROM Object WHERE LocationId = {loc.LocationID} AND ControlId = {loc.ControlId} AND ObjectId IN " +
                                    @"(SELECT ObjectId FROM Category WHERE (" + dimsQuery + ") AND QuestionId IN(SELECT QuestionsId FROM Question WHERE QuestionType IN " + types + "))";

                    loc.Objects = this.Connection.Query<ObjectFacade>(query1).OrderBy(x => x.ObjectName).ToList();

                    foreach (var obj in loc.Objects)
                    {
                        // The object's questions at this location and process, of the requested
                        // types, whose ids appear in a matching category.
                        var questionQuery = $"SELECT * FROM Question WHERE LocalizationId = {loc.LocationID} AND ObjectId = {obj.ObjectID} " + $"AND ControlId = {obj.ControlId} AND QuestionType IN {types} AND QuestionsId IN " +
                            @"(SELECT QuestionId FROM Category WHERE (" + dimsQuery + "))";

                        // Counts are taken from this filtered list, not from SQL subqueries, so
                        // QuestionCount reflects the dimension filter.
                        obj.QuestionList = this.Connection.Query<Question>(questionQuery);

                        var questionsId = obj.QuestionList.Select(x => x.QuestionsID);

                        // Counts unlocked saved entries for those questions only, scoped by
                        // processId.
                        obj.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            questionsId.Contains(x.QuestionsId) && x.ObjectId == obj.ObjectID && x.LocationId == loc.LocationID &&
                            x.ControlId == processId && x.IsLocked == false && typesList.Contains(x.QuestionType));

                        obj.QuestionCount = obj.QuestionList.Count();

                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = obj.QuestionList.FirstOrDefault();
                        }
                    }
                }

                return resultList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// List-of-types form of GetLocations. Objects without a matching question are removed
        /// before their questions are loaded.
        /// </summary>
        public List<LocationObjectFacade> GetLocations(long processId, List<string> typesList)
        {
            string types;

            try
            {
                Constants.DbLock.WaitOne();
                types = this.GetTypesString(typesList);
                // Locations of the process that host a question of any requested type, from any
                // control.
                var query = $"SELECT * FROM Location WHERE ControlId = {processId} AND LocationID IN" +
                                       @"(SELECT LocalizationId FROM Question WHERE QuestionType IN " + types + ") Order By LocationName COLLATE NOCASE";

                // Deferred like the single-type overload. The final ToList yields the same row
                // objects that the loop filled.
                var resultList = this.Connection.Query<LocationObjectFacade>(query).GroupBy(x => x.LocationID).Select(x => x.First());

                foreach (var loc in resultList)
                {
                    var questionSubQuery = $"SELECT COUNT(*) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {loc.LocationID} " + $"AND ControlId = {processId} AND QuestionType IN {types}";

                    var savedQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {loc.LocationID} " + $"AND ControlId = {processId} AND QuestionType IN {types}";

                    var completedSubQuery = $"SELECT SUM(CompletedElements) FROM Temporary WHERE ObjectId = o.ObjectID AND LocationId = {loc.LocationID} " + $"AND ControlId = {processId} AND QuestionType IN {types}";

                    var requiredSubQuery = $"SELECT SUM(RequiredElements) FROM Question WHERE ObjectId = o.ObjectID AND LocalizationId = {loc.LocationID} " + $"AND ControlId = {processId} AND QuestionType IN {types}";

                    // Each object row carries the four counts for this process, this location and
                    // the type list.
                    var query1 = $"SELECT o.*, (" + requiredSubQuery + ") as RequiredElements, (" + questionSubQuery + ") as QuestionCount, (" + completedSubQuery + ") as CompletedElements, (" + savedQuery + ") as TemporaryCount FROM Object as o WHERE " + $"o.ControlId = {processId} AND LocationId = {loc.LocationID} AND o.ObjectID IN " +
                                 @"(SELECT ObjectId FROM Question WHERE ObjectId = o.ObjectID AND QuestionType IN " + types + ")";

                    // Filtering and sorting happen in memory after the query. QuestionCount here
                    // still comes from the SQL subquery.
                    loc.Objects = this.Connection.Query<ObjectFacade>(query1).Where(x => x.QuestionCount > 0).OrderBy(x => x.ObjectName).ToList();

                    foreach (var obj in loc.Objects)
                    {
                        // The object's full question list at this location and process.
                        // QuestionCount stays the SQL value.
                        var questions = this.Connection.Table<Question>().Where(x => typesList.Contains(x.QuestionType) && x.ObjectId == obj.ObjectID.Value && x.LocalizationId == loc.LocationID && x.ControlId == processId).ToList();

                        obj.QuestionList = questions;

                        var questionsId = obj.QuestionList.Select(x => x.QuestionsID);

                        // Only unlocked saved entries for the object's questions at this location
                        // and process are counted.
                        obj.SavedCount = this.Connection.Table<Temporary>().Count(x =>
                            questionsId.Contains(x.QuestionsId) && x.ObjectId == obj.ObjectID && x.LocationId == loc.LocationID &&
                            x.ControlId == processId && x.IsLocked == false && typesList.Contains(x.QuestionType));

                        // The SQL QuestionCount applies the same conditions as this list, so for a
                        // count of one the first question is the only one.
                        if (obj.QuestionCount == 1)
                        {
                            obj.OneQuestion = obj.QuestionList.FirstOrDefault();
                        }
                    }
                }

                return resultList.ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Returns true once any location of the organisation has been stored.
        /// </summary>
        public bool HasData(long organisation)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Any stops at the first location row for the organisation. No other table is
                // consulted.
                return this.Connection.Table<Location>().Any(x => x.OrganisationId == organisation);
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Objects at a location that belong to the sub-processes of parentControlId that pass the
        /// filters in GetControls. Returns an empty list when no sub-process qualifies.
        /// </summary>
        public List<Object> GetObjects(long locationId, long parentControlId, List<string> typesList)
        {
            // GetControls takes and releases DbLock itself, so it is called before this method
            // acquires the lock. Moving the call inside the try would make this thread wait on a
            // lock it already holds.
            var controls = this.GetControls(typesList, parentControlId, locationId);

            try
            {

                Constants.DbLock.WaitOne();
                var types = GetTypesString(typesList);
                // The controls come from GetControls, which already dropped those without objects
                // at this location.
                var controlIds = controls.Select(x => x.ControlId).ToList();
                if (controlIds.Count == 0)
                {
                    return new List<Object>();
                }
                // Scopes the object query to the controls that survived the type filter. An empty
                // control list would give no valid IN list here.
                var controlIdsString = GetTypesLongs(controlIds);

                // Applies both the location and the qualifying control ids. The last condition
                // also requires the control to own a question of the types.
                var query = @"SELECT * FROM Object as o WHERE " +
                                $"o.LocationId = {locationId} AND o.ControlId IN {controlIdsString} AND o.ControlId IN " +
                                @"(SELECT ControlId FROM Question WHERE ControlId = o.ControlId AND QuestionType IN " + types + ")";

                var objectList = this.Connection.Query<Object>(query);

                return objectList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Object rows are unique only per object, location and process, so all three are matched.
        /// Returns null when none match.
        /// </summary>
        public Object GetObject(long objectId, long locationId, long processId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Built through Table<Object>, so the three ids are bound as parameters rather
                // than spliced into SQL text.
                return this.Connection.Table<Object>().Where(x => x.ObjectID == objectId && x.LocationId == locationId && x.ControlId == processId).FirstOrDefault();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// The left join keeps questions without a saved entry. Their CompletedElements and
        /// IsLocked come back null. A question with several saved entries appears once per entry,
        /// and TemporaryCount tells how many there are.
        /// </summary>
        public List<QuestionFacade> GetQuestions(long objectId, long controlId, long locationId,
            string type)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // Counts all saved entries of each question for this object, location and control,
                // locked or not.
                var temporaryCountSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = {objectId} AND LocationId = {locationId} " +
                                 $"AND ControlId = {controlId} AND QuestionsId = q.QuestionsID";

                // In SQLite, == is the same equality operator as =. The join matches saved entries
                // on question, object, location and control.
                var query = "SELECT q.*, t.CompletedElements, t.IsLocked, (" + temporaryCountSubQuery + ") as TemporaryCount FROM Question as q LEFT OUTER JOIN Temporary as t " +
                            $"ON t.QuestionsId = q.QuestionsID AND t.ObjectId == q.ObjectId AND q.LocalizationId == t.LocationId AND t.ControlId == q.ControlId " +
                            $"WHERE q.ObjectId = {objectId} AND q.ControlId = {controlId} AND " +
                            $"q.LocalizationId = {locationId} Order By QuestionName COLLATE NOCASE";

                return this.Connection.Query<QuestionFacade>(query).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Same as GetQuestions(List&lt;string&gt;), but limited to questions whose category
        /// DimName matches one of the terms.
        /// </summary>
        public List<QuestionFacade> GetQuestionsByDims(long objectId, long controlId, long locationId, List<string> typesList, List<string> dimList)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var types = GetTypesString(typesList);
                var dims = GetTypesString(dimList);

                var dimsQuery = this.InToContainsLikeQueryConverter("DimName", dimList);

                var temporaryCountSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = {objectId} AND LocationId = {locationId} " +
                                             $"AND ControlId = {controlId} AND QuestionsId = q.QuestionsID";

                // Adds two filters to the joined query: the type list, and a question id present
                // in some category whose DimName matches a term.
                var query = $"SELECT q.*, t.CompletedElements, t.IsLocked, ({temporaryCountSubQuery}) as TemporaryCount FROM Question as q LEFT OUTER JOIN Temporary as t " +
                            $"ON t.QuestionsId = q.QuestionsID AND t.ObjectId == q.ObjectId AND q.LocalizationId == t.LocationId AND t.ControlId == q.ControlId " +
                            $"WHERE q.ObjectId = {objectId} AND q.ControlId = {controlId} AND " +
                            $"q.LocalizationId = {locationId} AND q.QuestionType IN {types} AND q.QuestionsId IN " +
                            @"(SELECT QuestionId FROM Category WHERE (" + dimsQuery + ")) Order By QuestionName COLLATE NOCASE";

                return this.Connection.Query<QuestionFacade>(query).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Same row shape as the single-type overload, with the type filter added.
        /// </summary>
        public List<QuestionFacade> GetQuestions(long objectId, long controlId, long locationId,
            List<string> typesList)
        {
            try
            {
                Constants.DbLock.WaitOne();
                var types = GetTypesString(typesList);

                var temporaryCountSubQuery = $"SELECT COUNT(*) FROM Temporary WHERE ObjectId = {objectId} AND LocationId = {locationId} " +
                                 $"AND ControlId = {controlId} AND QuestionsId = q.QuestionsID";

                var query = "SELECT q.*, t.CompletedElements, t.IsLocked, (" + temporaryCountSubQuery + ") as TemporaryCount FROM Question as q LEFT OUTER JOIN Temporary as t " +
                            $"ON t.QuestionsId = q.QuestionsID AND t.ObjectId == q.ObjectId AND q.LocalizationId == t.LocationId AND t.ControlId == q.ControlId " +
                            $"WHERE q.ObjectId = {objectId} AND q.ControlId = {controlId} AND " +
                            $"q.LocalizationId = {locationId} AND q.QuestionType IN {types} Order By QuestionName COLLATE NOCASE";

                return this.Connection.Query<QuestionFacade>(query).ToList();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Loads one question with its working copy. Only an unlocked saved entry is attached,
        /// together with its files and categories marked IsTemporary. Categories are sorted by
        /// SortOrder, and each gets suggestions and grid elements.
        /// </summary>
        public QuestionDetails GetQuestion(long id, long locationId, long objectId, long controlId, long parentControlId)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // FirstOrDefault below returns null when no row matches these four ids, and
                // nothing else is loaded in that case.
                var query = $"SELECT * FROM Question WHERE QuestionsID = {id} AND LocalizationId = {locationId} AND " +
                            $"ObjectId = {objectId} AND ControlId = {controlId}";

                var result = this.Connection.Query<QuestionDetails>(query).FirstOrDefault();

                if (result != null)
                {
                    // Takes the first unlocked entry. A locked entry for the same question is
                    // never attached here.
                    result.Temporary = this.Connection.Table<Temporary>().Where(x => x.QuestionsId == id && x.ObjectId == objectId && x.LocationId == locationId && x.ControlId == controlId && x.IsLocked == false).FirstOrDefault();

                    if (result.Temporary != null)
                    {
                        // Files and categories are linked to the saved entry by ParentId, and only
                        // rows marked IsTemporary are read.
                        result.Temporary.Files = this.Connection.Table<TransactionFile>().Where(x => x.IsTemporary && x.ParentId == result.Temporary.Id).ToList();
                        result.Temporary.Categories = this.Connection.Table<TransactionCategory>().Where(x => x.IsTemporary && x.ParentId == result.Temporary.Id).ToList();
                    }

                    // Sorted by SortOrder in memory after the SQL filter on question, location,
                    // object and control.
                    result.Categories = this.Connection.Table<Category>().Where(x => x.QuestionId == id && x.LocationId == locationId && x.ObjectId == objectId
                        && x.ControlId == controlId).OrderBy(x => x.SortOrder).ToList();

                    foreach (var cat in result.Categories)
                    {
                        // GetSuggestions runs inside this lock and takes none itself.
                        cat.SuggestionList = this.GetSuggestions(cat.CategoryId.Value, cat.ControlId, parentControlId, locationId);
                        cat.GridElementList = this.Connection.Table<GridElement>().Where(x => x.QuestionId == id && x.LocationId == locationId && x.ControlId == controlId && x.CategoryId == cat.CategoryId).ToList();
                    }
                }

                return result;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Looks up a question by LOQID and returns null when none is found.
        /// </summary>
        public Question GetQuestion(long loqId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Takes the first row with this LOQID, or null when none exists.
                var qstList = this.Connection.Query<Question>($"SELECT * FROM Question WHERE LOQID = {loqId}").FirstOrDefault();

                return qstList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// A non-zero loqId selects by LOQID. Otherwise questionId and processId narrow the
        /// organisation's questions.
        /// </summary>
        public List<Question> GetQuestions(long loqId, long questionId, long processId, long organisationId)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Loads every question of the organisation into memory. The id filters below run
                // over that list.
                var qstList = this.Connection.Table<Question>().Where(x => x.OrganisationId == organisationId).ToList();

                if (organisationId != 0)
                {
                    qstList = qstList.Where(x => x.OrganisationId == organisationId).ToList();
                }

                List<Question> loqIdList = null;


                // A non-zero loqId takes priority. questionId and processId are then ignored, and
                // the result may be an empty list.
                if (loqId != 0)
                {
                    loqIdList = qstList.Where(x => x.LOQID == loqId).ToList();
                }

                // Example: loqId 0, questionId 7 and processId 3 keep the questions with
                // QuestionsID 7 and ControlId 3. With all three ids at 0, loqIdList stays null and
                // null is returned.
                if (loqIdList == null)
                {
                    if (questionId != 0)
                    {
                        loqIdList = qstList.Where(x => x.QuestionsID == questionId).ToList();
                    }

                    if (processId != 0)
                    {
                        // With questionId 0, the process filter applies to the whole organisation
                        // list.
                        loqIdList = (loqIdList ?? qstList).Where(x => x.ControlId == processId).ToList();
                    }
                }

                return loqIdList;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Looks up by the row Id, not by CategoryId.
        /// </summary>
        public Category GetCategory(long id)
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Returns null when no category row has this Id.
                return this.Connection.Query<Category>($"SELECT * FROM Category WHERE Id = {id}").FirstOrDefault();
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Loads one category for a question, location, object and control, and fills its
        /// suggestions and grid elements. Returns null when none match.
        /// </summary>
        public Category GetCategory(long questionId, long locationId, long objectId, long controlId, long categoryId, long? parentControlId = null)
        {
            try
            {
                Constants.DbLock.WaitOne();

                // All five ids must match, and the first row SQLite returns is taken.
                var query = $"SELECT * FROM Category WHERE QuestionId = {questionId} AND LocationId = {locationId} AND " +
                            $"ObjectId = {objectId} AND ControlId = {controlId} AND CategoryId = {categoryId}";

                var result = this.Connection.Query<Category>(query).FirstOrDefault();

                if (result != null)
                {
                    // parentControlId may be null. GetSuggestions then accepts control suggestions
                    // only for this category's own ControlId.
                    result.SuggestionList = this.GetSuggestions(result.CategoryId.Value, result.ControlId, parentControlId, locationId);
                    // Grid elements are matched on all five keys of the category, object included.
                    result.GridElementList = this.Connection.Table<GridElement>().Where(x => x.QuestionId == result.QuestionId && x.LocationId == result.LocationId && x.CategoryId == result.CategoryId
                        && x.ControlId == result.ControlId && x.ObjectId == result.ObjectId).ToList();
                }

                return result;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Picks the suggestions for one category by specificity. The order of preference is:
        /// </summary>
        public List<Suggestion> GetSuggestions(long categoryId, long? controlId = null, long? parentControlId = null, long? locationId = null)
        {
            // Order of preference: suggestions tied to the control or its parent at this location,
            // then those tied to either with no location. Only when no suggestion names either
            // control come the global ones at this location, then the global ones with no
            // location. No lock is taken here, and both callers in this class call it while
            // holding DbLock.
            var suggestionList = this.Connection.Table<Suggestion>().Where(x => x.CategoryId == categoryId).ToList();

            if (suggestionList.Any())
            {
                var tempList = new List<Suggestion>();
                // A suggestion tied to a control is accepted for either the question's own control
                // or its parent process. Entries for sub-processes therefore also pick up
                // suggestions defined at process level.
                tempList = suggestionList.Where(x => x.ControlId != null && (x.ControlId == controlId || x.ControlId == parentControlId)).ToList();

                if (tempList.Any())
                {
                    // A location match wins outright. Only when none exists do the location-free
                    // entries act as the fallback. Both kinds are never mixed.
                    var temp2 = tempList.Where(x => x.LocationId == locationId).ToList();

                    if (temp2.Any())
                    {
                        tempList = temp2;
                    }
                    else
                    {
                        // Example: suggestions for control 5 at location 2 and with no location,
                        // queried for location 3, keep only the row with no location.
                        tempList = tempList.Where(x => x.LocationId == null).ToList();
                    }

                }
                else
                {
                    // Reached only when no suggestion names either control. The global suggestions
                    // then follow the same location rule.
                    tempList = suggestionList.Where(x => x.ControlId == null).ToList();

                    if (tempList.Any())
                    {
                        // With locationId null, this match selects the rows whose LocationId is
                        // null, the same rows the fallback would pick.
                        var temp = tempList.Where(x => x.LocationId == locationId).ToList();

                        if (temp.Any())
                        {
                            tempList = temp;
                        }
                        else
                        {
                            tempList = tempList.Where(x => x.LocationId == null).ToList();
                        }
                    }
                }

                // If the narrowing left nothing, the global fallback below runs. Example: control
                // rows exist only for location 2 and the call asks for location 3.
                if (tempList.Any())
                {
                    // Deduplicates by Text and keeps the first row of each group. The result holds
                    // one entry per distinct text.
                    tempList = tempList.GroupBy(x => x.Text).Select(y => y.First()).ToList();

                    return tempList;
                }

                // Reached only when every narrower selection came back empty. It falls back to the
                // global suggestions, those with no control and no location.
                return suggestionList.Where(x => x.ControlId == null && x.LocationId == null).ToList().GroupBy(x => x.Text).Select(y => y.First()).ToList();
            }

            // When the category has no suggestions at all, the empty list is returned as is.
            return suggestionList;
        }

        /// <summary>
        /// Flattens a downloaded process tree into one list per table and then bulk-inserts each
        /// list. Controls are inserted first, then locations, objects, questions, categories and
        /// grid elements. Each table gets its own transaction, so a failure in a later table leaves
        /// the earlier tables already written.
        /// </summary>
        public void Persist(List<Control> controls, bool open)
        {
            // These lists collect rows from the whole tree. Nothing is written until every control
            // has been walked.
            List<Control> controlsToAdd = new List<Control>();
            List<Location> locationsToAdd = new List<Location>();
            List<Object> objectsToAdd = new List<Object>();
            List<Question> questionsToAdd = new List<Question>();
            List<Category> categoriesToAdd = new List<Category>();
            List<GridElement> gridElementsToAdd = new List<GridElement>();

            foreach (Control control in controls)
            {
                this.Persist(control, open, controlsToAdd, locationsToAdd, objectsToAdd, questionsToAdd, categoriesToAdd, gridElementsToAdd);
            }

            // Controls go through the base repository insert. Every other table uses InsertAll
            // with runInTransaction, inside the outer RunInTransaction.
            this.Connection.RunInTransaction(() => base.Insert(controlsToAdd));
            this.Connection.RunInTransaction(() => this.Connection.InsertAll(locationsToAdd, true));
            this.Connection.RunInTransaction(() => this.Connection.InsertAll(objectsToAdd, true));
            this.Connection.RunInTransaction(() => this.Connection.InsertAll(questionsToAdd, true));
            this.Connection.RunInTransaction(() => this.Connection.InsertAll(categoriesToAdd, true));
            this.Connection.RunInTransaction(() => this.Connection.InsertAll(gridElementsToAdd, true));
        }

        /// <summary>
        /// Flags the control and its direct children with the open state. Children get their
        /// ParentControlId from the parent, and only one level of ControlList is walked.
        /// Grandchildren are not persisted.
        /// </summary>
        public void Persist(Control control, bool open, List<Control> controlsToAdd, List<Location> locationsToAdd, List<Object> objectsToAdd, List<Question> questionsToAdd,
            List<Category> categoriesToAdd, List<GridElement> gridElementsToAdd)
        {
            // OpenControl is assigned on this control before it is queued. PersistControl does not
            // change it.
            control.OpenControl = open;
            PersistControl(control, open, controlsToAdd, locationsToAdd, objectsToAdd, questionsToAdd, categoriesToAdd, gridElementsToAdd);

            // ControlList must be non-null, since a foreach over null throws.
            foreach (Control cont in control.ControlList)
            {
                // Must be set before PersistControl, because that method copies ParentControlId
                // onto locations and categories.
                cont.ParentControlId = control.ControlId;
                PersistControl(cont, open, controlsToAdd, locationsToAdd, objectsToAdd, questionsToAdd, categoriesToAdd, gridElementsToAdd);
            }
        }

        /// <summary>
        /// Copies the owning ids down the tree before queueing the rows. Locations, objects,
        /// questions, categories and grid elements arrive without their parent keys, and the read
        /// queries join on them. When Locations is null, only the control row is queued.
        /// </summary>
        private void PersistControl(Control control, bool open, List<Control> controlsToAdd, List<Location> locationsToAdd, List<Object> objectsToAdd, List<Question> questionsToAdd,
            List<Category> categoriesToAdd, List<GridElement> gridElementsToAdd)
        {
            // Queued before the null check, so a control without locations is still written.
            controlsToAdd.Add(control);

            if (control.Locations == null) return;

            // Each location needs a LocationID value, since .Value throws
            // InvalidOperationException on null.
            foreach (var location in control.Locations)
            {
                location.OrganisationId = control.OrganisationId;
                location.ControlId = control.ControlId;
                location.ParentControlId = control.ParentControlId;
                // Overwritten on each pass, so a control with several locations keeps the id of
                // the last one.
                control.LocationId = location.LocationID.Value;

                // ObjectList, QuestionList and Categories are iterated without null checks, so
                // every location, object and question must have them set.
                foreach (var obj in location.ObjectList)
                {
                    obj.OrganisationId = control.OrganisationId;
                    obj.LocationId = location.LocationID.Value;
                    obj.ControlId = control.ControlId;

                    foreach (var qst in obj.QuestionList)
                    {
                        qst.OrganisationId = control.OrganisationId;
                        // The question takes its object, control and location ids from the
                        // enclosing rows. GetQuestion and the listing queries match on these
                        // columns.
                        qst.ObjectId = obj.ObjectID.Value;
                        qst.ControlId = control.ControlId;
                        qst.LocalizationId = location.LocationID.Value;

                        // Runs after the ids are assigned. RequiredElements is stored here and
                        // later summed per control, object and location by the listing queries.
                        qst.CalculateRequired();

                        foreach (var cat in qst.Categories)
                        {
                            cat.OrganisationId = control.OrganisationId;
                            // Category.QuestionId holds the question's QuestionsID. The dimension
                            // queries join categories to questions through this value.
                            cat.QuestionId = qst.QuestionsID;
                            cat.ObjectId = obj.ObjectID.Value;
                            cat.LocationId = location.LocationID.Value;
                            cat.ControlId = control.ControlId;
                            // A top-level control has ParentControlId 0, so its own id is stored
                            // instead. Category.ParentControlId therefore always names the
                            // top-level process.
                            cat.ParentControlId = control.ParentControlId != 0 ? control.ParentControlId : control.ControlId;

                            if (cat.GridElementList != null)
                            {
                                // Null is replaced with an empty string so the grid dimension
                                // names below can be appended.
                                if (cat.DimName == null)
                                {
                                    cat.DimName = String.Empty;
                                }

                                // Example: DimName null with visible grids Blue and Large becomes
                                // " Blue Large", with a leading space from the empty start.
                                foreach (var grid in cat.GridElementList)
                                {
                                    // Hidden grid elements are neither renamed into the category
                                    // nor stored.
                                    if (grid.ShowInApp)
                                    {
                                        // Visible grid dimension names are appended to the
                                        // category's DimName, separated by spaces. The DimName
                                        // LIKE filters therefore also match grid dimensions.
                                        // Example: DimName "Size" with a visible grid "Blue"
                                        // becomes "Size Blue".
                                        cat.DimName = cat.DimName + " " + grid.DimName;

                                        grid.OrganisationId = control.OrganisationId;
                                        // Narrows the category id to int for the grid row. Values
                                        // beyond the int range would wrap.
                                        grid.CategoryId = (int)cat.CategoryId.Value;
                                        // Location, control, question and object ids are copied
                                        // from the question, which received them above.
                                        grid.LocationId = qst.LocalizationId;
                                        grid.ControlId = qst.ControlId;
                                        grid.QuestionId = qst.QuestionsID;
                                        grid.ObjectId = qst.ObjectId;

                                        gridElementsToAdd.Add(grid);
                                    }
                                }
                            }
                        }

                        // Categories are queued even when they have no grid elements. Only grid
                        // elements are filtered by ShowInApp.
                        categoriesToAdd.AddRange(qst.Categories);
                    }

                    questionsToAdd.AddRange(obj.QuestionList);
                }

                objectsToAdd.AddRange(location.ObjectList);
            }

            // The locations are queued last for this control. Insertion order within each table
            // follows the tree walk.
            locationsToAdd.AddRange(control.Locations);
        }

        /// <summary>
        /// InsertOrReplace replaces an existing row with the same primary key. These write methods
        /// lock BaseDatabaseLock.DatabaseLock with a monitor, not Constants.DbLock.
        /// </summary>
        public void Persist(BaseEntity entity)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // InsertOrReplace chooses the table from the runtime type of entity, so any mapped
                // BaseEntity subtype can be passed.
                this.Connection.InsertOrReplace(entity);
            }
        }

        /// <summary>
        /// Plain insert. A row with an existing primary key makes SQLite raise a constraint error.
        /// </summary>
        public void Insert(BaseEntity entity)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // Insert also maps by the runtime type. The monitor serialises it with the other
                // write methods of this class.
                this.Connection.Insert(entity);
            }
        }

        /// <summary>
        /// InsertAll with true wraps the whole list in one transaction, so a failure leaves none of
        /// the rows inserted.
        /// </summary>
        public void Insert(List<BaseEntity> entities)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // Every entity goes through one InsertAll, and each row is mapped by its own
                // runtime type.
                this.Connection.InsertAll(entities, true);
            }
        }

        /// <summary>
        /// Empties every downloaded and working table, keeping their schema. Organisation and
        /// Fingerprint rows are kept, and so are the Transaction tables.
        /// </summary>
        public void CleanAllTable()
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // Each DeleteAll is its own statement with no enclosing transaction. An exception
                // partway leaves the earlier tables emptied and the later ones intact.
                this.Connection.DeleteAll<Control>();
                this.Connection.DeleteAll<Location>();
                this.Connection.DeleteAll<Object>();
                this.Connection.DeleteAll<Question>();
                this.Connection.DeleteAll<Category>();
                this.Connection.DeleteAll<GridElement>();
                this.Connection.DeleteAll<Entry>();
                this.Connection.DeleteAll<Suggestion>();
                this.Connection.DeleteAll<Event>();
                this.Connection.DeleteAll<Temporary>();
                this.Connection.DeleteAll<PurchaseOrder>();
                this.Connection.DeleteAll<Contact>();
                this.Connection.DeleteAll<Config>();
                this.Connection.DeleteAll<RequiredProcessSettings>();
                this.Connection.DeleteAll<Checklist>();
                this.Connection.DeleteAll<Warehouse>();
                this.Connection.DeleteAll<DespatchAdvice>();
                this.Connection.DeleteAll<Audit>();
                this.Connection.DeleteAll<AuditItem>();
                this.Connection.DeleteAll<AuditComment>();
                this.Connection.DeleteAll<Activity>();
                this.Connection.DeleteAll<ActivityPriority>();
                this.Connection.DeleteAll<ActivityType>();
                this.Connection.DeleteAll<ActivityStatus>();
                this.Connection.DeleteAll<Report>();
                this.Connection.DeleteAll<ReportCategories>();
                this.Connection.DeleteAll<ReportType>();
            }
        }

        /// <summary>
        /// Removes the organisation's rows from the master-data tables, then empties the working
        /// tables for every organisation.
        /// </summary>
        public void CleanAllTable(string organisationId)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // Query is used to run a DELETE with the id bound as a parameter. It returns no
                // rows.
                this.Connection.Query<Control>("DELETE FROM Control WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<Location>("DELETE FROM Location WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<Object>("DELETE FROM Object WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<Question>("DELETE FROM Question WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<Category>("DELETE FROM Category WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<GridElement>("DELETE FROM GridElement WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<Suggestion>("DELETE FROM Suggestion WHERE OrganisationId = ?", organisationId);
                this.Connection.Query<Config>("DELETE FROM Config WHERE OrganisationId = ?", organisationId);
                
                // Event, RequiredProcessSettings and Warehouse are left untouched by this
                // overload, unlike the parameterless one.
                this.Connection.DeleteAll<Entry>();
                this.Connection.DeleteAll<Temporary>();
                this.Connection.DeleteAll<PurchaseOrder>();
                this.Connection.DeleteAll<Contact>();
                this.Connection.DeleteAll<Checklist>();
                this.Connection.DeleteAll<DespatchAdvice>();
                this.Connection.DeleteAll<Audit>();
                this.Connection.DeleteAll<AuditItem>();
                this.Connection.DeleteAll<AuditComment>();
                this.Connection.DeleteAll<Activity>();
                this.Connection.DeleteAll<ActivityPriority>();
                this.Connection.DeleteAll<ActivityType>();
                this.Connection.DeleteAll<ActivityStatus>();
                this.Connection.DeleteAll<Report>();
                this.Connection.DeleteAll<ReportCategories>();
                this.Connection.DeleteAll<ReportType>();
            }
        }

        /// <summary>
        /// Drops the schema for the data tables. The transaction tables are dropped only when
        /// dbUpgradeNeeded is true.
        /// </summary>
        public void DropTable(bool dbUpgradeNeeded)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {
                // Settings and Fingerprint are not dropped here, while Organisation is.
                this.Connection.DropTable<Control>();
                this.Connection.DropTable<Location>();
                this.Connection.DropTable<Object>();
                this.Connection.DropTable<Question>();
                this.Connection.DropTable<Category>();
                this.Connection.DropTable<GridElement>();
                this.Connection.DropTable<Entry>();
                this.Connection.DropTable<Suggestion>();
                this.Connection.DropTable<Event>();
                this.Connection.DropTable<Temporary>();
                this.Connection.DropTable<Organisation>();
                this.Connection.DropTable<PurchaseOrder>();
                this.Connection.DropTable<Contact>();
                this.Connection.DropTable<Config>();
                this.Connection.DropTable<RequiredProcessSettings>();
                this.Connection.DropTable<Checklist>();
                this.Connection.DropTable<Warehouse>();
                this.Connection.DropTable<DespatchAdvice>();
                this.Connection.DropTable<Audit>();
                this.Connection.DropTable<AuditItem>();
                this.Connection.DropTable<AuditComment>();
                this.Connection.DropTable<Activity>();
                this.Connection.DropTable<ActivityPriority>();
                this.Connection.DropTable<ActivityType>();
                this.Connection.DropTable<ActivityStatus>();
                // The three report tables are emptied with DeleteAll, so their schema survives
                // this call.
                this.Connection.DeleteAll<Report>();
                this.Connection.DeleteAll<ReportCategories>();
                this.Connection.DeleteAll<ReportType>();
                // Mirrors the conditional block in CreateTable. With false, these tables and their
                // rows remain.
                if (dbUpgradeNeeded == true)
                {
                    this.Connection.DropTable<AuditReportTransaction>();
                    this.Connection.DropTable<AuditCommentTransaction>();
                    this.Connection.DropTable<GridCategories>();
                    this.Connection.DropTable<Transaction>();
                    this.Connection.DropTable<TransactionFile>();
                    this.Connection.DropTable<TransactionCategory>();
                    this.Connection.DropTable<EventTransaction>();
                }
            }
        }

        /// <summary>
        /// CreateTable in SQLite-net creates a missing table and adds new mapped columns to an
        /// existing one, so it is safe to call on every start. The transaction tables are created
        /// only when dbUpgradeNeeded is true, matching DropTable.
        /// </summary>
        public void CreateTable(bool dbUpgradeNeeded)
        {
            lock (BaseDatabaseLock.DatabaseLock)
            {

                // Settings and Fingerprint are created here but never dropped by DropTable, so
                // their rows persist across a drop and recreate.
                this.Connection.CreateTable<Settings>();
                this.Connection.CreateTable<Organisation>();
                this.Connection.CreateTable<Control>();
                this.Connection.CreateTable<Location>();
                this.Connection.CreateTable<Object>();
                this.Connection.CreateTable<Question>();
                this.Connection.CreateTable<Category>();
                this.Connection.CreateTable<GridElement>();
                this.Connection.CreateTable<Entry>();
                this.Connection.CreateTable<Temporary>();
                this.Connection.CreateTable<Suggestion>();
                this.Connection.CreateTable<Event>();
                this.Connection.CreateTable<PurchaseOrder>();
                this.Connection.CreateTable<Contact>();
                this.Connection.CreateTable<Config>();
                this.Connection.CreateTable<Fingerprint>();
                this.Connection.CreateTable<RequiredProcessSettings>();
                this.Connection.CreateTable<Checklist>();
                this.Connection.CreateTable<Warehouse>();
                this.Connection.CreateTable<DespatchAdvice>();
                this.Connection.CreateTable<Audit>();
                this.Connection.CreateTable<AuditItem>();
                this.Connection.CreateTable<AuditComment>();
                this.Connection.CreateTable<Activity>();
                this.Connection.CreateTable<ActivityPriority>();
                this.Connection.CreateTable<ActivityType>();
                this.Connection.CreateTable<ActivityStatus>();
                this.Connection.CreateTable<ReportType>();
                this.Connection.CreateTable<Report>();
                this.Connection.CreateTable<ReportCategories>();
                // ContactsFilter and DespatchAdviceTransaction are created on every call and have
                // no counterpart in DropTable.
                this.Connection.CreateTable<ContactsFilter>();
                this.Connection.CreateTable<DespatchAdviceTransaction>();
                if (dbUpgradeNeeded == true)
                {
                    this.Connection.CreateTable<AuditReportTransaction>();
                    this.Connection.CreateTable<AuditCommentTransaction>();
                    this.Connection.CreateTable<GridCategories>();
                    this.Connection.CreateTable<Transaction>();
                    this.Connection.CreateTable<TransactionFile>();
                    this.Connection.CreateTable<TransactionCategory>();
                    this.Connection.CreateTable<EventTransaction>();
                }
            }
        }

        /// <summary>
        /// Number of stored controls, used as a quick check for downloaded data.
        /// </summary>
        public int GetDBCount()
        {
            try
            {
                Constants.DbLock.WaitOne();
                // Count runs as SELECT COUNT(*) on the Control table, and 0 means no controls are
                // stored.
                var controls = this.Connection.Table<Control>().Count();
                return controls;
            }
            finally
            {
                Constants.DbLock.Release();
            }
        }

        /// <summary>
        /// Builds a SQL list literal for use after IN from the given strings. Each value is wrapped
        /// in single quotes, and any embedded quote is doubled so it stays inside the literal.
        /// Example: ["Check", "O'Neil"] gives ('Check','O''Neil'). The list must hold at least one
        /// element, because the step that trims the trailing comma assumes one was appended.
        /// </summary>
        private string GetTypesString(List<string> typesList)
        {
            string types = "(";

            // Each element is quoted and escaped on its own, so the output holds one literal per
            // entry, duplicates included.
            foreach (string s in typesList)
            {
                types += ("'" + s?.Replace("'", "''") + "',");
            }

            // Drops the comma after the last value. With one value, "('A'," becomes "('A'".
            types = types.Remove(types.Length - 1, 1);
            types += ")";

            return types;
        }

        /// <summary>
        /// Numeric counterpart of GetTypesString. [4, 9] gives "(4,9)". The values are longs, so no
        /// quoting is needed. At least one id is required for the comma trim to be meaningful.
        /// </summary>
        private string GetTypesLongs(List<long> typesList)
        {
            string types = "(";

            foreach (var s in typesList)
            {
                types += (s.ToString() + ",");
            }

            // With one id, "(4," becomes "(4" and then "(4)".
            types = types.Remove(types.Length - 1, 1);
            types += ")";

            return types;
        }

        /// <summary>
        /// Turns a list of search terms into an OR chain of substring LIKE tests on one column.
        /// Example: ("DimName", ["Red", "Big"]) gives " DimName LIKE '%Red%' OR DimName LIKE
        /// '%Big%' ". Quotes in a term are doubled. Callers wrap the result in parentheses so it
        /// combines safely with the AND clauses around it. The list must not be empty, since the
        /// last step removes the trailing "OR".
        /// </summary>
        private string InToContainsLikeQueryConverter(string fieldToCheck, List<string> searchList)
        {
            string subQuery = string.Empty;

            foreach (string s in searchList)
            {
                // Only quotes are escaped, so a % or _ inside a term keeps its LIKE wildcard
                // meaning. SQLite's LIKE also ignores case for ASCII letters by default.
                subQuery += " " + fieldToCheck + " LIKE '%" + s?.Replace("'", "''") + "%' OR";
            }

            // Removes the two characters of the final "OR" and leaves its leading space, which SQL
            // ignores.
            subQuery = subQuery.Remove(subQuery.Length - 2, 2);

            // Example: ["Red"] gives " DimName LIKE '%Red%' " after the trim.
            return subQuery;
        }
    }
}
