using System.Collections.Generic;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Control rows are stored by local Id, but PrimaryKey returns the server ControlId.
    /// </summary>
    public class Control : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ControlId;
            }
        }

        [JsonProperty("ControlID")]
        public long ControlId { get; set; }

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        [JsonProperty("OnlyCalendar")] 
        public bool OnlyCalendar { get; set; }

        [JsonProperty("ControlName")]
        public string ControlName { get; set; }

        /// <summary>
        /// Question or Control
        /// </summary>
        [JsonProperty("Question_Type")]
        public string ControlType { get; set; }

        /// <summary>
        /// Integer status from JSON, separate from the nullable Status flag below.
        /// </summary>
        [JsonProperty("ControlStatus")]
        public int ControlStatus { get; set; }

        /// <summary>
        /// Users organisation ID
        /// </summary>
        [JsonProperty("Organisation")]
        public long OrganisationId { get; set; }

        /// <summary>
        /// General range of possible Checklists (habitats)
        /// </summary>
        [JsonProperty("LocationId")]
        public long LocationId { get; set; }

        /// <summary>
        /// Usergroup Id, for which Checklist object is opened
        /// </summary>
        [JsonProperty("UCID")]
        public long Ucid { get; set; }

        /// <summary>
        /// Id of user, who has opened control manually
        /// </summary>
        [JsonProperty("UserID")]
        public long UserID { get; set; }

        /// <summary>
        /// If True: Selection options will display as form shortcuts
        /// If False: Selection options will display as we have into normal buttons
        /// </summary>
        [JsonProperty("DisplayShortcut")]
        public bool? DisplayShortcut { get; set; }

        /// <summary>
        ///     Control status (Active or not)
        /// </summary>
        [JsonProperty("Status")]
        public bool? Status { get; set; }

        /// <summary>
        /// Control Date is a property obtained from configuration type 39 - EventDate
        /// it will contain monthname, day, weekday, year, and time
        /// that needs to be processed further on before displayed to the user
        /// </summary>
        [JsonProperty("ControlDate")]
        public string ControlDate { get; set; }

        /// <summary>
        /// Set locally only; not serialized, but stored in the table.
        /// </summary>
        [JsonIgnore]
        public bool OpenControl { get; set; }

        [JsonIgnore]
        public long ParentControlId { get; set; }

        /// <summary>
        /// If Control is open, if category is to be submitted as metadata
        /// </summary>
        [JsonProperty("DimId")]
        public string DimID { get; set; }

        [JsonProperty("ControlDimName")]
        public string DimName { get; set; }

        [JsonProperty("DimType")]
        public string DimType { get; set; }

        /// <summary>
        /// Nested controls and locations come from JSON but are not stored.
        /// </summary>
        [Ignore]
        [JsonProperty("controls")]
        public List<Control> ControlList { get; set; }

        [Ignore]
        [JsonProperty("locations")]
        public List<Location> Locations { get; set; }
    }
}
