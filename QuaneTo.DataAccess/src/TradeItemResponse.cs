/*
 * Models a trade item read from JSON and turns it into two flat views. ToString writes one "label:
 * value" line per filled field for display. GetTradeItemElements builds a name-to-text dictionary
 * whose keys often differ from the property names, such as TradeItemName for ItemName. Both skip
 * null or empty values, so a field missing from the input never yields an empty entry.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Trade Item Response from EllevoHub-backend service
    /// </summary>
    public class TradeItemResponse
    {
        [JsonProperty("GUID")]
        public string GUID { get; set; }

        [JsonProperty("GTIN")]
        public string GTIN { get; set; }

        /// <summary>
        /// No attribute, so it binds by its own name; the pack and pallet counts below do the same.
        /// </summary>
        public string ItemName { get; set; }

        [JsonProperty("ExternalItemID")]
        public string ExternalItemID { get; set; }

        [JsonProperty("UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [JsonProperty("PackagingLevel")]
        public string PackagingLevel { get; set; }
        /// <summary>
        /// Computed on each read: BASE_UNIT_OR_EACH becomes BASE, and any other value, including
        /// null, is returned unchanged.
        /// </summary>
        public string PackagingLevelSortText {
            get
            {
                if (PackagingLevel == "BASE_UNIT_OR_EACH")
                    return "BASE";
                return PackagingLevel;
            }
        }

        [JsonProperty("BillOfMaterial")]
        public bool? BillOfMaterial { get; set; }

        [JsonProperty("SupplierName")]
        public string SupplierName { get; set; }

        /// <summary>
        /// The property ends in ID while the JSON key ends in Id; the attribute keeps them mapped,
        /// as for the caseworker and group IDs below.
        /// </summary>
        [JsonProperty("SupplierExternalId")]
        public string SupplierExternalID { get; set; }

        [JsonProperty("SupplierEmail")]
        public string SupplierEmail { get; set; }

        [JsonProperty("EANLocationNo")]
        public string EANLocationNo { get; set; }

        [JsonProperty("ExternalCaseWorkerId")]
        public string ExternalCaseWorkerID { get; set; }

        [JsonProperty("ExternalGroupId")]
        public string ExternalGroupID { get; set; }

        [JsonProperty("ExternalOrgId")]
        public string ExternalOrgId { get; set; }

        [JsonProperty("Status")]
        public bool? Status { get; set; }

        [JsonProperty("Organisation")]
        public int? Organisation { get; set; }

        [JsonProperty("UserID")]
        public int? UserID { get; set; }

        [JsonProperty("CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [JsonProperty("ChangedDate")]
        public DateTime? ChangedDate { get; set; }

        [JsonProperty("ItemDescription")]
        public string ItemDescription { get; set; }

        /// <summary>
        /// GetTradeItemElements reuses this JSON key, SupplierTradeItemNumber, as its dictionary
        /// key.
        /// </summary>
        [JsonProperty("SupplierTradeItemNumber")]
        public string SupplierTradeItemNo { get; set; }
        /// <summary>
        /// Counts are held as strings and only checked for null or empty, never parsed.
        /// </summary>
        public string NoOfCPacks { get; set; }
        public string NoOfRPacks { get; set; }
        public string TotalNoOfPallets { get; set; }
        public string NoOfPallets { get; set; }

        /// <summary>
        /// Lines are appended in a fixed order, each ending in a newline; an item with only GTIN
        /// 123 and ItemName Box gives "GTIN: 123\nItemName: Box\n". An item with nothing filled
        /// gives an empty string. GUID, Status, Organisation, UserID and CreatedDate are not
        /// printed.
        /// </summary>
        public override string ToString()
        {
            String result = string.Empty;

            if (!String.IsNullOrEmpty(GTIN))
                result += "GTIN: " + GTIN + "\n";

            if (!String.IsNullOrEmpty(ItemName))
                result += "ItemName: " + ItemName + "\n";

            if (!String.IsNullOrEmpty(ExternalItemID))
                result += "TradeItem Id: " + ExternalItemID + "\n";

            if (!String.IsNullOrEmpty(UnitOfMeasure))
                result += "UnitOfMeasure: " + UnitOfMeasure + "\n";

            if (!String.IsNullOrEmpty(PackagingLevel))
                result += "PackagingLevel: " + PackagingLevel + "\n";

            // A nullable bool prints as True or False.
            if (BillOfMaterial != null)
                result += string.Format("{0}: {1}\n", "BillOfMaterial", BillOfMaterial);

            if (!String.IsNullOrEmpty(SupplierName))
                result += "SupplierName: " + SupplierName + "\n";

            if (!String.IsNullOrEmpty(SupplierExternalID))
                result += "Supplier Id: " + SupplierExternalID + "\n";

            if (!String.IsNullOrEmpty(SupplierEmail))
                result += "SupplierEmail: " + SupplierEmail + "\n";

            if (!String.IsNullOrEmpty(EANLocationNo))
                result += "EANLocationNo: " + EANLocationNo + "\n";

            if (!String.IsNullOrEmpty(ExternalCaseWorkerID))
                result += "ExternalCaseWorkerID: " + ExternalCaseWorkerID + "\n";

            if (!String.IsNullOrEmpty(ExternalGroupID))
                result += "ExternalGroupID: " + ExternalGroupID + "\n";

            if (!String.IsNullOrEmpty(ExternalOrgId))
                result += "ExternalOrgId: " + ExternalOrgId + "\n";

            // The date text follows the current culture's format, so it can differ between
            // machines.
            if (ChangedDate != null)
                result += string.Format("{0}: {1}\n", "ChangedDate", ChangedDate);

            if (!String.IsNullOrEmpty(ItemDescription))
                result += "ItemDescription: " + ItemDescription + "\n";

            if (!String.IsNullOrEmpty(SupplierTradeItemNo))
                result += "SupplierTradeItemNo: " + SupplierTradeItemNo + "\n";

            // NoOfRPacks is printed before NoOfCPacks, the reverse of declaration order.
            if (!String.IsNullOrEmpty(NoOfRPacks))
                result += "NoOfRPacks: " + NoOfRPacks + "\n";

            if (!String.IsNullOrEmpty(NoOfCPacks))
                result += "NoOfCPacks: " + NoOfCPacks + "\n";

            if (!String.IsNullOrEmpty(TotalNoOfPallets))
                result += "TotalNoOfPallets: " + TotalNoOfPallets + "\n";

            if (!String.IsNullOrEmpty(NoOfPallets))
                result += "NoOfPallets: " + NoOfPallets + "\n";

            return result;
        }

        /// <summary>
        /// Get All handled field as a dictionary.
        /// </summary>
        public Dictionary<string, string> GetTradeItemElements()
        {
            // Each key is added at most once, so Add never meets a duplicate. Unlike ToString,
            // this includes GUID, Status, Organisation, UserID and CreatedDate but leaves out
            // NoOfCPacks, NoOfRPacks and NoOfPallets; TotalNoOfPallets is the only count included.
            var items = new Dictionary<string, string>();

            if (!String.IsNullOrEmpty(ItemName))
                items.Add("TradeItemName", ItemName);

            if (!String.IsNullOrEmpty(ExternalItemID))
                items.Add("ExternalTradeItemNo", ExternalItemID);

            if (!String.IsNullOrEmpty(UnitOfMeasure))
                items.Add("UnitOfMeasure", UnitOfMeasure);

            if (!String.IsNullOrEmpty(PackagingLevel))
                items.Add("PackagingLevel", PackagingLevel);

            if (BillOfMaterial != null)
                items.Add("BillOfMaterial", BillOfMaterial.ToString());

            if (!String.IsNullOrEmpty(SupplierName))
                items.Add("Supplier", SupplierName);

            if (!String.IsNullOrEmpty(SupplierExternalID))
                items.Add("SupplierID", SupplierExternalID);

            if (!String.IsNullOrEmpty(SupplierEmail))
                items.Add("SupplierEmail", SupplierEmail);

            if (!String.IsNullOrEmpty(EANLocationNo))
                items.Add("EANLocationNo", EANLocationNo);

            if (!String.IsNullOrEmpty(ExternalCaseWorkerID))
                items.Add("ExternalCaseWorkerId", ExternalCaseWorkerID);

            if (!String.IsNullOrEmpty(ExternalGroupID))
                items.Add("ExternalGroupId", ExternalGroupID);

            if (!String.IsNullOrEmpty(ExternalOrgId))
                items.Add("ExternalOrgId", ExternalOrgId);

            // Dates become text in the current culture's format, as does CreatedDate below.
            if (ChangedDate != null)
                items.Add("ChangedDate", ChangedDate.ToString());

            if (!String.IsNullOrEmpty(ItemDescription))
                items.Add("TradeItemDescription", ItemDescription);

            if (!String.IsNullOrEmpty(SupplierTradeItemNo))
                items.Add("SupplierTradeItemNumber", SupplierTradeItemNo);

            if (!String.IsNullOrEmpty(GUID))
                items.Add("GUID", GUID);

            if (!String.IsNullOrEmpty(GTIN))
                items.Add("GTIN", GTIN);

            if (Status != null)
                items.Add("Status", Status.ToString());

            if (Organisation != null)
                items.Add("Organisation", Organisation.ToString());

            if (UserID != null)
                items.Add("UserID", UserID.ToString());

            if (CreatedDate != null)
                items.Add("CreatedDate", CreatedDate.ToString());

            if (!String.IsNullOrEmpty(TotalNoOfPallets))
                items.Add("TotalNoOfPallets", TotalNoOfPallets);

            return items;
        }
    }
}
