/*
 * Describes one checklist question as received in JSON and stored in SQLite, with flags for which
 * answer parts (image, note, temperature, feedback) are offered or mandatory. CalculateRequired
 * turns those flags, plus the mandatory categories, into the RequiredElements count. Categories
 * are not stored as a column; SerializedCategories holds their text form instead.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Question : BaseEntity
    {
        /// <summary>
        /// The entity key is the server's QuestionsID, not the local auto-increment Id that serves
        /// as the SQLite primary key.
        /// </summary>
        public override object PrimaryKey
        {
            get
            {
                return QuestionsID;
            }
        }
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public bool? IsTable { get; set; }
        [JsonProperty("OnlyCalendar")]
        public bool OnlyCalendar { get; set; }
        [JsonProperty("ImageYN")]
        public bool ImageYN { get; set; }
        [JsonProperty("IsBool")]
        public bool IsBool { get; set; }
        /// <summary>
        /// The JSON field IsScale is read here as an int, not a bool.
        /// </summary>
        [JsonProperty("IsScale")]
        public int Scale { get; set; }
        [JsonProperty("LOQID")]
        public int LOQID { get; set; }
        [JsonProperty("Mandatory_Image")]
        public bool MandatoryImage { get; set; }
        [JsonProperty("NoteYN")]
        public bool NoteYN { get; set; }
        [JsonProperty("RequireNoteYN")]
        public bool MandatoryNote { get; set; }
        [JsonProperty("Question")]
        public string QuestionName { get; set; }
        [JsonProperty("QuestionStatus")]
        public int QuestionStatus { get; set; }
        [JsonProperty("Question_Type")]
        public string QuestionType { get; set; }
        [JsonProperty("QuestionsID")]
        public long QuestionsID { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore makes a JSON null skip these non-nullable bools, which then
        /// keep false.
        /// </summary>
        [JsonProperty("RequireFeedback_YN", NullValueHandling = NullValueHandling.Ignore)]
        public bool FeedbackRequired { get; set; }
        [JsonProperty("RequireFeedbackDefValue", NullValueHandling = NullValueHandling.Ignore)]
        public bool FeedbackDefaultValue { get; set; }
        [JsonProperty("RequireFeedbackText")]
        public string FeedbackDefaultText { get; set; }

        [JsonProperty("TemperatureLowerLimit")]
        public decimal? TemperatureLowerLimit { get; set; }
        [JsonProperty("TemperatureUpperLimit")]
        public decimal? TemperatureUpperLimit { get; set; }
        [JsonProperty("TemperatureText")]
        public string TemperatureText { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool TemperatureIsMandatory { get; set; }

        [Ignore]
        [JsonProperty("categories")]
        public List<Category> Categories { get; set; }
        
        [JsonProperty("SerializedCategories")]
        public string SerializedCategories { get; set; }
        
        public long ObjectId { get; set; }
        public long ControlId { get; set; }
        public long LocalizationId { get; set; }
        public long RequiredElements { get; set; }
        [JsonProperty("QR_BarCode")]
        public string QRBarCode { get; set; }
        public long OrganisationId { get; set; }

        [JsonProperty("DimId")]
        public string DimID { get; set; }
        [JsonProperty("DimName")]
        public string DimName { get; set; }

        /// <summary>
        /// Counts a mandatory image, a mandatory note, a mandatory temperature (only for
        /// TEMPERATURE or TMPSENSOR types, compared by enum name) and each mandatory category.
        /// Example: a mandatory image plus a temperature question with a mandatory reading and two
        /// mandatory categories gives 4. Categories must be set, or Where throws
        /// ArgumentNullException.
        /// </summary>
        public void CalculateRequired()
        {
            long requiredCountValue = 0;
            if (MandatoryImage)
                requiredCountValue++;
            if (MandatoryNote)
                requiredCountValue++;
            if (QuestionType == QuaneTo.DataAccess.QuestionType.TEMPERATURE.ToString() || QuestionType == QuaneTo.DataAccess.QuestionType.TMPSENSOR.ToString())
            {
                if (TemperatureIsMandatory)
                    requiredCountValue++;
            }

            requiredCountValue += Categories.Where(x => x.CategoryIsMandatory).Count();
            // RequiredElements is updated only here, so later changes to the flags leave it stale
            // until the next call.
            RequiredElements = requiredCountValue;
        }
    }
}
