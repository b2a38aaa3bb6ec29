/*
 * Records the stock quantity of one product with its ids, supplier numbers, GTIN and timestamps;
 * every value is nullable.
 */
using System;
using Newtonsoft.Json;

namespace QuaneTo.DataAccess
{
    public class ProductQuantity
    {
        /// <summary>
        /// Bound to the JSON key "StockQTY"; the other properties bind under their own names.
        /// </summary>
        [JsonProperty(PropertyName = "StockQTY")]
        public int? Quantity { get; set; }

        public long? ID { get; set; }
        public long? ExternalItemID { get; set; }
        public string SupplierNo { get; set; }
        public string GTIN { get; set; }
        public string SupplierTradeItemNo { get; set; }
        public DateTime? StockQTYDateTime { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
