using Galnolio.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Represents Only HeaderData
    /// </summary>
    public class DespatchAdvice : BaseEntity
    {
        /// <summary>
        /// Despatch advice row; the key is not auto-increment, so ID must be set before insert.
        /// </summary>
        public override object PrimaryKey
        {
            get
            {
                return ID;
            }
        }

        [PrimaryKey]
        public int ID { get; set; }

        public int Organisation { get; set; }

        public string Sender { get; set; }

        public string Receiver { get; set; }

        public string RouteID { get; set; }

        ///<summary>
        /// This is a container Identifier
        /// </summary>
        public string ShipmentIdentification { get; set; }

        public DateTime? DespatchAdviceCreatedDate { get; set; }

        public string DespatchAdviceIdentification { get; set; }

        ///<summary>
        /// This is a party identifier of the shipper
        /// </summary>
        public string Shipper { get; set; }


        ///<summary>
        ///This is Party Id of  Pharmacy
        /// </summary>
        public string ShipTo { get; set; }


        ///<summary>
        ///Please always find this value in the New Despatch advice - after message import is done
        /// </summary>
        public string InventoryLocation { get; set; }


        public DateTime? ActualShipDateTime { get; set; }

        public string GSIN { get; set; }

        public string BillOfLadingNumber { get; set; }

        ///<summary>
        /// Purchase Order Number
        /// Header Data
        /// </summary>
        public string PurchaseOrder { get; set; }

        ///<summary>
        /// This is an identifier used for line-level audit instructions
        /// </summary>
        public string DespatchAdviceLineItemNumber { get; set; }

        ///<summary>
        /// This is a Message Identifier
        /// </summary>
        public string PurchaseOrderLineItemNumber { get; set; }

        ///<summary>
        /// This is a material identifier, given by the Supplier
        /// This is our Product ID
        /// </summary>
        public string TransactionalTradeItem { get; set; }

        public string TransactionalTradeItemName { get; set; }

        ///<summary>
        /// This is a Item identifier
        /// GTIN-13 identifier of material
        /// </summary>
        public string GTIN { get; set; }

        public DateTime? BestBeforeDate { get; set; }

        ///<summary>
        /// Batch Identifier
        /// </summary>
        public string BatchLotNumber { get; set; }

        /// <summary>
        /// Expected QTY for the given line
        /// </summary>
        public int DespatchedQuantity { get; set; }

        ///<summary>
        /// This is SSCC-18 identifier of material
        /// </summary>
        public string RequestedItemIdentification { get; set; }

        public string PackageTypeCode { get; set; }

        public string SSCC { get; set; }

        public string SupplierTradeItemNo { get; set; }
        
        public DateTime? CreatedDate { get; set; }

        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Non-nullable, so a missing value stores DateTime.MinValue.
        /// </summary>
        public DateTime EstimatedDeliveryDateTimeAtUltimateConsignee { get; set; }

        public string DeliveryNote { get; set; }

        public string OrderLineUnit { get; set; }

        /// <summary>
        /// Used in Update for DoneStatus property (null = not done, true = OK, false = Not OK)
        /// </summary>
        public int? Status { get; set; }

        /// <summary>
        /// Done state derived from Status (null = not done, true = OK, false = Not OK)
        /// </summary>
        public bool? DoneStatus
        {
            get
            {
                // Status 1 maps to true and 2 to false; 0 and any other value read as null.
                switch (Status)
                {
                    case 0:
                        return null;
                    case 1:
                        return true;
                    case 2:
                        return false;
                    default:
                        return null;
                }
            }
            set
            {
                // Null stores 0, so a stored null Status reads back the same as a cleared one.
                if (value == null)
                {
                    Status = 0;
                }
                else
                {
                    Status = (bool) value ? 1 : 2;
                }
            }
        }

        /// <summary>
        /// UI state, neither stored nor serialized.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsHidden { get; set; }

        /// <summary>
        /// Get dim 
        /// </summary>
        /// <param name="dimName"></param>
        /// <returns></returns>
        public Tuple<string, string> GetDim(string dimName)
        {
            var dims = GetDims();

            if (dims.ContainsKey(dimName) && !string.IsNullOrWhiteSpace(dims[dimName]))
            {
                var value = dims[dimName];
                return new Tuple<string, string>(dimName, value);
            }

            return new Tuple<string, string>(dimName, "N/A");
        }

        /// <summary>
        /// Get dims with passed names
        /// </summary>
        /// <param name="dimNames"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetDims(List<string> dimNames)
        {
            var returnList = new Dictionary<string, string>();

            var dims = GetDims();

            foreach (var dimName in dimNames)
            {
                if (dims.ContainsKey(dimName) && !string.IsNullOrWhiteSpace(dims[dimName]))
                {
                    var value = dims[dimName];
                    returnList.Add(dimName, value);
                }
                else
                {
                    returnList.Add(dimName, "N/A");
                }
            }

            return returnList;
        }

        /// <summary>
        /// Builds name-to-value pairs; empty fields are left out, so callers must check keys.
        /// </summary>
        public Dictionary<string, string> GetDims()
        {
            var returnList = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(PurchaseOrder))
            {
                returnList.Add("PurchaseOrder", PurchaseOrder);
            }

            if (!string.IsNullOrEmpty(SSCC))
            {
                returnList.Add("SSCC", SSCC);
            }

            if (!string.IsNullOrEmpty(GTIN))
            {
                returnList.Add("GTIN", GTIN);
            }

            // These three keys always exist and all carry DespatchedQuantity.
            returnList.Add("DespatchedQuantity", DespatchedQuantity.ToString());

            returnList.Add("NumberOfUnitsContained", DespatchedQuantity.ToString());

            returnList.Add("PurchaseOrderQTYOrderd", DespatchedQuantity.ToString());

            if(!string.IsNullOrEmpty(PurchaseOrderLineItemNumber))
            {
                // Line number is published under both names.
                returnList.Add("LineNumber", PurchaseOrderLineItemNumber);
                returnList.Add("OrderLineNumber", PurchaseOrderLineItemNumber);
            }            

            if (!string.IsNullOrEmpty(DespatchAdviceIdentification))
            {
                returnList.Add("despatchAdviceIdentification", DespatchAdviceIdentification);
            }

            if (!string.IsNullOrEmpty(TransactionalTradeItem))
            {
                returnList.Add("ExternalTradeItemNo", TransactionalTradeItem);
            }
                        
            if(!string.IsNullOrEmpty(Sender))
            {
                // Sender is published both as supplier external ID and supplier ID.
                returnList.Add("SupplierExternalID", Sender);
                returnList.Add("SupplierID", Sender);
            }

            //DESADV headerData for tradeItems
            if (!string.IsNullOrEmpty(OrderLineUnit))
            {
                returnList.Add("OrderLineUnit", OrderLineUnit);
            }
            if (!string.IsNullOrEmpty(TransactionalTradeItemName))
            {
                returnList.Add("TradeItemName", TransactionalTradeItemName);
            }
            if (!string.IsNullOrEmpty(BatchLotNumber))
            {
                returnList.Add("BatchLotNumber", BatchLotNumber);
            }
            if (BestBeforeDate.HasValue)
            {
                // Written as yyMMdd: 2024-03-15 becomes "20240315", then "240315" once the century
                // digits are removed.
                returnList.Add("BestBeforeDate", BestBeforeDate.Value.ToString("yyyyMMdd").Remove(0, 2));
            }
            

            return returnList;
        }

        public override string ToString()
        {
            return "SSCC: " + SSCC;
        }
    }
}
