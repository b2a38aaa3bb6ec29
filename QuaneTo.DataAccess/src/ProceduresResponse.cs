/*
 * Describes one procedure from a JSON reply. ReportDocumentID and ReportTypeID bind to Id-cased
 * properties, and the rest bind by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaneTo.DataAccess
{
    public class ProceduresResponse
    {
        [JsonProperty("ReportDocumentID")]
        public long ReportDocumentId { get; set; }

        [JsonProperty("ReportTypeID")]
        public long ReportTypeId { get; set; }
        public string RoutineTitle { get; set; }
        public string PlanDescription { get; set; }
        public long? SortOrder { get; set; }
        /// <summary>
        /// Kept as a raw JArray, so its items are not bound to a type.
        /// </summary>
        public JArray RelatedReports { get; set; }
        public ReportCategories[] Categories { get; set; }

    }

}
