using System;
using System.Collections.Generic;
using System.Linq;
using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// One audited line of an audit, linked by LIRID and LIRILID.
    /// </summary>
    public class AuditItem : BaseEntity
    {
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        public AuditItem()
        {
        }


        [PrimaryKey] [AutoIncrement] public long ID { get; set; }

        public long LIRID { get; set; }

        /// <summary>
        /// This is the related Audit_Result Id
        /// </summary>
        public long LIRILID { get; set; }

        public long StatusIdentifier { get; set; }

        public long Organisation { get; set; }

        /// <summary>
        ///     Comma separated value of all scanned Gtins
        /// </summary>
        public string GTIN { get; set; }

        /// <summary>
        ///     Sort of EAN code, related to Item
        /// </summary>
        [Ignore]
        public List<string> Gtins
        {
            get
            {
                try
                {
                    // Spaces are stripped before splitting, so "A, B" reads back as ["A", "B"]; an
                    // empty or null GTIN yields null, not an empty list.
                    if (!string.IsNullOrEmpty(GTIN))
                        return GTIN.Replace(" ", "").Split(',').ToList();

                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    // A null or empty list leaves GTIN unchanged, so assigning an empty list
                    // cannot clear stored codes.
                    if (value != null && value.Any())
                        GTIN = value.ListToString(", ");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        ///     Items ID of the scanned/Inserted Items
        /// </summary>
        public string TradeItemID { get; set; }

        public int? TradeItemQuantity { get; set; }

        public int? InventoryQuantity { get; set; }

        public string TradeItemUom { get; set; }

        public string TradeItemDescription { get; set; }

        public string ProductVariantIdentifier { get; set; }

        public string ItemTypeCode { get; set; }

        public string InventoryDispositionCode { get; set; }

        public DateTime? InventoryDateTime { get; set; }


        /// <summary>
        /// Document creation date, used for sync
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Document last update date, used for sync
        /// </summary>
        public DateTime? UpdatedDate { get; set; }

        public long? CreatedBy { get; set; }

        public long? UpdatedBy { get; set; }

        public string ItemName { get; set; }

        public string SupplierName { get; set; }
    }
}
