/*
 * Models one answer to a question, saved locally in SQLite and sent as snake_case JSON. The
 * Temporary-based constructor copies a working answer into a transaction and shares its category
 * and file lists, while ToString builds a line-per-field text. ListToStringExtension renders the
 * category list for that text.
 */
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class Transaction : BaseEntity
    {
        /// <summary>
        /// Local key only; kept out of JSON along with Id, Guid, EntryGuid and GridCategoryId.
        /// </summary>
        [JsonIgnore]
        public override object PrimaryKey
        {
            get { return Id; }
        }

        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        [JsonIgnore]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "user_id")]
        public long? UserId { get; set; }

        [JsonProperty(PropertyName = "control_id")]
        public long ControlId { get; set; }

        [JsonProperty(PropertyName = "location_id")]
        public long LocationId { get; set; }

        [JsonProperty(PropertyName = "questions_id")]
        public long QuestionsId { get; set; }

        /// <summary>
        /// A string, unlike the numeric ids, under the key "organisation".
        /// </summary>
        [JsonProperty(PropertyName = "organisation")]
        public string OrganisationId { get; set; }

        [JsonProperty(PropertyName = "control_trans_id")]
        public long ControlTransId { get; set; }

        [JsonProperty(PropertyName = "object_id")]
        public long ObjectId { get; set; }

        [JsonIgnore]
        public string EntryGuid { get; set; }

        [JsonIgnore]
        public long? GridCategoryId { get; set; }

        [JsonProperty(PropertyName = "answer")]
        public string Answer { get; set; }

        [JsonProperty(PropertyName = "note")]
        public string Note { get; set; }

        /// <summary>
        /// Held as text, so no date parsing or formatting happens here.
        /// </summary>
        [JsonProperty(PropertyName = "trans_date")]
        public string Date { get; set; }

        [JsonProperty(PropertyName = "unique_id")]
        public string UniqueId { get; set; }

        [JsonProperty(PropertyName = "image_count")]
        public int ImageCount { get; set; }

        [JsonProperty(PropertyName = "feedback_value")]
        public bool FeedbackRequired { get; set; }

        [JsonProperty(PropertyName = "temperature")]
        public string TemperatureValue { get; set; }

        [JsonProperty(PropertyName = "issueLoqId")]
        public long? IssueLoqId { get; set; }

        /// <summary>
        /// Sent in JSON but kept out of the SQLite row by Ignore.
        /// </summary>
        [JsonProperty(PropertyName = "categories")]
        [Ignore]
        public List<TransactionCategory> Categories { get; set; }
        /// <summary>
        /// Kept out of the SQLite row, but with no JSON attribute it is serialized under the name
        /// "Files".
        /// </summary>
        [Ignore]
        public List<TransactionFile> Files { get; set; }

        /// <summary>
        /// Stored in SQLite but never serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsWorkInProgressTransaction { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Transaction"/> class.
        /// </summary>
        public Transaction() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Transaction"/> class.
        /// </summary>
        /// <param name="tmp">The temporary.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="uniqueId">The unique id.</param>
        /// <param name="date">The date.</param>
        public Transaction(Temporary tmp, string userId, string uniqueId, string date)
        {
            // A null or empty userId leaves UserId null; any other value must parse as a long or
            // long.Parse throws.
            if (!string.IsNullOrEmpty(userId))
            {
                UserId = long.Parse(userId);
            }
            // Copied from tmp; OrganisationId, ControlTransId, EntryGuid, GridCategoryId and
            // IsWorkInProgressTransaction keep their defaults.
            Guid = tmp.Guid;
            ControlId = tmp.ControlId;
            LocationId = tmp.LocationId;
            QuestionsId = tmp.QuestionsId;
            ObjectId = tmp.ObjectId;
            Answer = tmp.Answer;
            Note = tmp.Note;
            // Taken from the argument, not from tmp.Date.
            Date = date;
            // tmp.Files must not be null; the count includes every file, movies too.
            ImageCount = tmp.Files.Count;
            FeedbackRequired = tmp.FeedbackRequired;
            TemperatureValue = tmp.TemperatureValue;
            UniqueId = uniqueId;
            IssueLoqId = tmp.IssueLoqId;
            // Both lists are assigned by reference, so later changes to tmp's lists show here too.
            Categories = tmp.Categories;
            Files = tmp.Files;
        }

        /// <summary>
        /// The four ids and ImageCount always appear, each as "Name = value" plus a newline; other
        /// fields appear only when set. E.g. ControlId 5 yields the line "ControlId = 5". Guid is
        /// not listed.
        /// </summary>
        public override string ToString()
        {
            string description = string.Empty;

            if (UserId.HasValue)
                description += string.Format("UserId = {0}\n", UserId);

            description += string.Format("ControlId = {0}\n", ControlId);
            description += string.Format("LocationId = {0}\n", LocationId);
            description += string.Format("QuestionsId = {0}\n", QuestionsId);
            description += string.Format("ObjectId = {0}\n", ObjectId);

            if (!string.IsNullOrEmpty(Answer))
                description += "Answer = " + Answer + "\n";

            if (!string.IsNullOrEmpty(Note))
                description += "Note = " + Note + "\n";

            if (!string.IsNullOrEmpty(Date))
                description += "Date = " + Date + "\n";

            description += string.Format("ImageCount = {0}\n", ImageCount);

            if (!string.IsNullOrEmpty(TemperatureValue))
                description += "TemperatureValue = " + TemperatureValue + "\n";

            if (!string.IsNullOrEmpty(UniqueId))
                description += "UniqueId = " + UniqueId + "\n";

            // ExtendedToString would throw on a null list, hence the null check.
            if (Categories != null && Categories.Any())
                description += "Categories = " + Categories.ExtendedToString() + "\n";

            return description;
        }
    }

    public static class ListToStringExtension
    {
        /// <summary>
        /// Appends each category's ToString followed by "\n"; since TransactionCategory.ToString
        /// already ends its lines with "\n", entries are parted by a blank line. An empty list
        /// gives an empty string.
        /// </summary>
        public static string ExtendedToString(this List<TransactionCategory> list)
        {
            string toReturn = string.Empty;

            foreach (var element in list)
                toReturn += element + "\n";

            return toReturn;
        }
    }
}
