/*
 * Holds a report and its categories for SQLite storage, with the categories kept in their own
 * table and linked back by ParentReportDocumentId. The mapping constructor copies the response
 * fields and stamps each category with the parent id, while the parameterless constructor leaves
 * every field at its default.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Report : BaseEntity
    {
        public Report()
        {

        }

        /// <summary>
        /// Categories refers to the same array as the response, so the stamping below also changes
        /// the response's objects. A null array makes the loop throw NullReferenceException.
        /// </summary>
        public Report(ProceduresResponse reportResponse)
        {
            ReportDocumentId = reportResponse.ReportDocumentId;
            ReportTypeId = reportResponse.ReportTypeId;
            RoutineTitle = reportResponse.RoutineTitle;
            PlanDescription = reportResponse.PlanDescription;
            SortOrder = reportResponse.SortOrder;

            Categories = reportResponse.Categories;
            foreach (ReportCategories n in Categories)
            {
                n.ParentReportDocumentId = ReportDocumentId;
            }
        }
        [JsonIgnore]
        public override object PrimaryKey
        {
            get
            {
                return ReportDocumentId;
            }
        }
        /// <summary>
        /// Keyed by the server id without AutoIncrement, so the value from JSON becomes the row
        /// key.
        /// </summary>
        [JsonProperty("ReportDocumentID")]
        [PrimaryKey]
        public long ReportDocumentId { get; set; }

        [JsonProperty("ReportTypeID")]
        public long ReportTypeId { get; set; }
        [JsonProperty("RoutineTitle")]
        public string RoutineTitle { get; set; }
        [JsonProperty("PlanDescription")]
        public string PlanDescription { get; set; }
        [JsonProperty("SortOrder")]
        public long? SortOrder { get; set; }
        /// <summary>
        /// Not stored in the report row; each category carries its own ParentReportDocumentId
        /// instead.
        /// </summary>
        [Ignore]
        public ReportCategories[] Categories { get; set; }
        public long? ParentReportDocumentId { get; set; }
    }

    public class ReportCategories : BaseEntity
    {
        [JsonIgnore]
        public override object PrimaryKey
        {
            get
            {
                return Id;
            }
        }
        [PrimaryKey]
        [AutoIncrement]
        public int? Id { get; set; }
        public long ParentReportDocumentId { get; set; }
        [JsonProperty("CategoryName")]
        public string CategoryName { get; set; }
        [JsonProperty("Note")]
        public string Note { get; set; }
        [JsonProperty("PlainTextNote")]
        public string PlainTextNote { get; set; }
    }
}
