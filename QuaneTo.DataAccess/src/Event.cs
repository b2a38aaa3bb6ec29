/*
 * Event record read from JSON and kept in SQLite under its ID. It carries the ids and names of its
 * control, sub-control, location, question and object, along with its default user and group, its
 * timing, answer and backlog flags.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System;

namespace QuaneTo.DataAccess
{
    public class Event : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// ID is nullable and has no AutoIncrement, so rows are keyed by the value the JSON
        /// supplies, and PrimaryKey above returns that same value.
        /// </summary>
        [PrimaryKey]
        [JsonProperty("ID")]
        public int? ID { get; set; }

        public int? TransactionID { get; set; }
        public int? EventInstanceID { get; set; }
        public int? EventTypeID { get; set; }
        public long? Organisation { get; set; }
        public int? ControlID { get; set; }
        public string ControlName { get; set; }
        public int? SubControlID { get; set; }
        public string SubControlName { get; set; }

        public string LocationName { get; set; }
        public int? LocationID { get; set; }

        public int? QuestionID { get; set; }
        public string QuestionName { get; set; }

        public string QuestionType { get; set; }


        public string ObjectName { get; set; }

        public int? ObjectID { get; set; }


        public int? DefaultUserID { get; set; }

        public string DefaultUserName { get; set; }
        public int? DefaultGroupID { get; set; }
        public string DefaultGroupName { get; set; }

        public bool? Status { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }

        public int? KindFrequency { get; set; }

        public DateTime DateRun { get; set; }

        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public int? NotificationHours { get; set; }

        public string Answer { get; set; }

        public bool? WorkInProgress { get; set; }

        public bool? IsWorkInProgress { get; set; }
        /// <summary>
        /// The JSON names of the two barcode fields and the two backlog flags differ from the
        /// property names, so these attributes map them.
        /// </summary>
        [JsonProperty("QuestionQR_BarCode")]
        public string QuestionQRBarCode { get; set; }
        [JsonProperty("ObjectQR_BarCode")]
        public string ObjectQRBarCode { get; set; }

        [JsonProperty("addToBacklog")]
        public bool? AddToBacklog { get; set; }
        [JsonProperty("IsBacklog")]
        public bool? IsBacklog { get; set; }
        public long? ParentGroupID { get; set; }
        public string ParentGroupName { get; set; }

        /// <summary>
        /// Gives the title, a space and the start time. When StartTime is null, the nullable
        /// ToString yields an empty string, which leaves just the title and a trailing space.
        /// </summary>
        public override string ToString()
        {
            return Title+" "+StartTime.ToString();
        }
    }
}
