/*
 * Organisation settings received in JSON and kept in SQLite under the server's OrganisationId,
 * plus local flags and sync timestamps that JSON skips. Each timestamp is stored as a nullable
 * long of DateTime ticks. A paired DateTime? property, ignored by both SQLite and JSON, converts
 * between the two, so callers can work with dates while the table holds numbers.
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System;

namespace QuaneTo.DataAccess
{
    public class Organisation : BaseEntity
    {
        public override object PrimaryKey { get { return OrganisationId; } }
        /// <summary>
        /// There is no AutoIncrement, so the key is always the value of the JSON field Organisation
        /// and is never generated locally.
        /// </summary>
        [SQLite.PrimaryKey, JsonProperty("Organisation")]
        public long OrganisationId { get; set; }
        [JsonProperty("OrganisationName")]
        public string OrganisationName { get; set; }
        [JsonProperty("Active")]
        public bool Active { get; set; }
        /// <summary>
        /// The JSON fields ProfessionalScanner and ProfessionalMatrixScanner land in the
        /// Premium-named properties.
        /// </summary>
        [JsonProperty("ProfessionalScanner")]
        public bool PremiumScanner { get; set; }
        [JsonProperty("ProfessionalMatrixScanner")]
        public bool PremiumMatrixScanner { get; set; }
        [JsonProperty("MasterData")]
        public bool MasterData { get; set; }
        public int? NoDaysForBackLogs { get; set; }
        public int? NoDaysAutomaticIssueClosing { get; set; }
        public int? NoDaysBackForDisplayEvents { get; set; }

        /// <summary>
        /// These flags are stored in SQLite but are never read from or written to JSON, so only
        /// code sets them.
        /// </summary>
        [JsonIgnore]
        public bool InventoryManagement { get; set; }

        [JsonIgnore]
        public bool Activity { get; set; }

        [JsonIgnore]
        public bool Selected { get; set; }

        [JsonIgnore]
        public long? LastUpdate { get; set; }

        /// <summary>
        /// The getter builds a DateTime from the stored ticks and the setter stores value.Ticks,
        /// with null passing through both ways. The Kind is not kept, so a read-back value is
        /// Unspecified. Ticks below zero or past DateTime.MaxValue make the getter throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public DateTime? LastUpdateDateTime
        {
            get
            {
                if (LastUpdate.HasValue)
                    return new DateTime(LastUpdate.Value);
                else
                    return null;
            }
            set
            {
                if (value.HasValue)
                    LastUpdate = value.Value.Ticks;
                else
                    LastUpdate = null;
            }
        }

        [JsonIgnore]
        public long? LastPurchaseOrderUpdate { get; set; }

        /// <summary>
        /// This uses the same tick conversion as LastUpdateDateTime, for the purchase-order
        /// timestamp; the two properties below follow it for despatch advice and process settings.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public DateTime? LastPurchaseOrderUpdateDateTime
        {
            get
            {
                if (LastPurchaseOrderUpdate.HasValue)
                    return new DateTime(LastPurchaseOrderUpdate.Value);
                else
                    return null;
            }
            set
            {
                if (value.HasValue)
                    LastPurchaseOrderUpdate = value.Value.Ticks;
                else
                    LastPurchaseOrderUpdate = null;
            }
        }
        [JsonIgnore]
        public long? LastDespatchAdviceUpdate { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public DateTime? LastDespatchAdviceUpdateDateTime
        {
            get
            {
                if (LastDespatchAdviceUpdate.HasValue)
                    return new DateTime(LastDespatchAdviceUpdate.Value);
                else
                    return null;
            }
            set
            {
                if (value.HasValue)
                    LastDespatchAdviceUpdate = value.Value.Ticks;
                else
                    LastDespatchAdviceUpdate = null;
            }
        }
        [JsonIgnore]
        public long? LastUpdateRequiredProcessSettings { get; set; }

        [SQLite.Ignore]
        [JsonIgnore]
        public DateTime? LastUpdateRequiredProcessSettingsDateTime
        {
            get
            {
                if (LastUpdateRequiredProcessSettings.HasValue)
                    return new DateTime(LastUpdateRequiredProcessSettings.Value);
                else
                    return null;
            }
            set
            {
                if (value.HasValue)
                    LastUpdateRequiredProcessSettings = value.Value.Ticks;
                else
                    LastUpdateRequiredProcessSettings = null;
            }
        }
    }
}
