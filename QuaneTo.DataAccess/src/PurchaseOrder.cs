/*
 * Models one purchase order line as a SQLite row and a JSON payload, and derives display text,
 * pallet progress and receiving quantities from its string and decimal fields. Quantities are
 * persisted and serialized as decimals, with int wrappers over them for use in code. Pallet counts
 * arrive as strings and are parsed leniently into doubles, and the done checks, the scanned text
 * and GetMissingQty all build on those parsed values. GetDims flattens the populated fields into a
 * name-to-string map, and GetDim and the list overload look names up in it, filling gaps with
 * "N/A".
 */
using Galnolio.DataAccess;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SQLite;

namespace QuaneTo.DataAccess
{
    public class PurchaseOrder : BaseEntity
    {
        /// <summary>
        /// Exposes the local auto-increment Id as the entity key, rather than POID or the order
        /// number.
        /// </summary>
        [JsonIgnore]
        public override object PrimaryKey
        {
            get
            {
                return Id;
            }
        }

        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Excluded from both JSON and the SQLite table, so it lives only on the in-memory object
        /// and is empty after a reload.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public DespatchAdvice DespatchAdvice { get; set; }
        public long POID { get; set; }
        public string Purchaseorder { get; set; }
        public string OrderReference { get; set; }
        public string ContainerNo { get; set; }
        /// <summary>
        /// Read from and written to JSON as GlobalShipmentIdentificationNumber, the same key
        /// GetDims uses for it.
        /// </summary>
        [JsonProperty("GlobalShipmentIdentificationNumber")]
        public string GlobalShipment { get; set; }
        public string GSIN { get; set; }
        public string Supplier { get; set; }
        public string SupplierId { get; set; }
        public string AgreementNo { get; set; }
        public string Carrier { get; set; }
        public string Warehouse { get; set; }
        public string ExternalOrgId { get; set; }
        public string ExternalTradeItemNo { get; set; }
        public string GTIN { get; set; }
        public string SSCC { get; set; }
        public string TradeItemName { get; set; }
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Integer view of QTYOrderdValue, skipped by JSON and SQLite so only the decimal is
        /// stored. The cast truncates toward zero, so 12.7 reads as 12, and a null decimal reads as
        /// null. The other four quantities below repeat this pattern.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public int? QTYOrderd
        {
            get
            {
                if (QTYOrderdValue != null)
                    return (int)QTYOrderdValue.GetValueOrDefault();
                return null;
            }
            set
            {
                if (value != null)
                    QTYOrderdValue = value;
                else
                    QTYOrderdValue = null;
            }
        }

        /// <summary>
        /// Holds the stored quantity under the JSON name QTYOrderd, so payload decimals keep their
        /// fraction even though the wrapper drops it.
        /// </summary>
        [JsonProperty("QTYOrderd")]
        public decimal? QTYOrderdValue { get; set; }

        [JsonIgnore]
        [Ignore]
        public int? QTYDeliverd
        {
            get
            {
                if (QTYDeliverdValue != null)
                    return (int)QTYDeliverdValue.GetValueOrDefault();
                return null;
            }
            set
            {
                if (value != null)
                    QTYDeliverdValue = value;
                else
                    QTYDeliverdValue = null;
            }
        }

        [JsonProperty("QTYDeliverd")]
        public decimal? QTYDeliverdValue { get; set; }

        [JsonIgnore]
        [Ignore]
        public int? QTYReceived
        {
            get
            {
                if (QTYReceivedValue != null)
                    return (int)QTYReceivedValue.GetValueOrDefault();
                return null;
            }
            set
            {
                if (value != null)
                    QTYReceivedValue = value;
                else
                    QTYReceivedValue = null;
            }
        }

        [JsonProperty("QTYReceived")]
        public decimal? QTYReceivedValue { get; set; }

        [JsonIgnore]
        [Ignore]
        public int? QTYRemaining
        {
            get
            {
                if (QTYRemainingValue != null)
                    return (int)QTYRemainingValue.GetValueOrDefault();
                return null;
            }
            set
            {
                if (value != null)
                    QTYRemainingValue = value;
                else
                    QTYRemainingValue = null;
            }
        }

        [JsonProperty("QTYRemaining")]
        public decimal? QTYRemainingValue { get; set; }

        [JsonIgnore]
        [Ignore]
        public int? QTYConfirmed
        {
            get
            {
                if (QTYConfirmedValue != null)
                    return (int)QTYConfirmedValue.GetValueOrDefault();
                return null;
            }
            set
            {
                if (value != null)
                    QTYConfirmedValue = value;
                else
                    QTYConfirmedValue = null;
            }
        }

        [JsonProperty("QTYConfirmed")]
        public decimal? QTYConfirmedValue { get; set; }

        /// <summary>
        /// JSON names cross over here: this property is read from "RPacks" and defaults to "1" when
        /// absent, while the JSON field "NoOfRPacks" lands in TotalNoOfRPacks.
        /// </summary>
        [JsonProperty("RPacks")]
        public string NoOfRPacks { get; set; } = "1";

        [JsonProperty("NoOfRPacks")]
        public string TotalNoOfRPacks { get; set; }

        /// <summary>
        /// Parses NoOfRPacks as an integer; null, empty or unparseable text such as "2.5" gives 0
        /// instead of throwing.
        /// </summary>
        public int NoOfRPacksCount
        {
            get
            {
                if (string.IsNullOrEmpty(NoOfRPacks))
                    return 0;

                try
                {
                    return int.Parse(NoOfRPacks);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public string NoOfCPacks { get; set; }

        public int? NoOfRPackPrPallet { get; set; }

        public string SupplierExternalID { get; set; }

        public string SupplierTradeItemNo { get; set; }

        public string OrderType { get; set; }
        public string PurchaseOrderStatus { get; set; }
        public string OrderStatus { get; set; }

        /// <summary>
        /// Maps OrderStatus text to the enum. Null, empty or any unmatched text, including a
        /// different letter case, reads as Open, so the stored strings must match exactly as
        /// written, for example "RECIEPT IN PROGRESS".
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public OrderStatusEnum OrderStatesEnum
        {
            get
            {
                OrderStatusEnum submittedAnswerState = OrderStatusEnum.Open;
                if (!string.IsNullOrEmpty(OrderStatus))
                {
                    switch (OrderStatus)
                    {
                        case "RECIEPT IN PROGRESS":
                            submittedAnswerState = OrderStatusEnum.ReceiptInProgress;
                            break;
                        case "RECEIVED":
                            submittedAnswerState = OrderStatusEnum.Received;
                            break;
                        case "REJECTED":
                            submittedAnswerState = OrderStatusEnum.Rejected;
                            break;
                        case "CANCELLED":
                            submittedAnswerState = OrderStatusEnum.Cancelled;
                            break;
                        default:
                            break;
                    }
                }
                return submittedAnswerState;
            }
            // Setting Open, or any value not listed, leaves OrderStatus untouched, so an order
            // already marked RECEIVED cannot be set back to Open through this setter.
            set
            {
                switch (value)
                {
                    case OrderStatusEnum.ReceiptInProgress:
                        OrderStatus = "RECIEPT IN PROGRESS";
                        break;
                    case OrderStatusEnum.Received:
                        OrderStatus = "RECEIVED";
                        break;
                    case OrderStatusEnum.Rejected:
                        OrderStatus = "REJECTED";
                        break;
                    case OrderStatusEnum.Cancelled:
                        OrderStatus = "CANCELLED";
                        break;
                    default:
                        break;
                }
            }
        }

        public bool? Status { get; set; }
        public bool? DoneStatus { get; set; }
        public string OrderLineUnit { get; set; }
        /// <summary>
        /// Whole number of done pallets, serialized as NoOfDonePallets; NoOfDonePalletsCount reads
        /// null as 0.
        /// </summary>
        [JsonProperty("NoOfDonePallets")]
        public int? NoOfDonePalletsRound { get; set; }
        public string TotalNoOfPallets { get; set; }
        public double TotalNoOfDonePallets { get; set; }

        /// <summary>
        /// When the done count reaches the rounded-up pallet count, the fractional planned count is
        /// returned instead. For example, NoOfPallets "2,5" with 3 done pallets gives 2.5;
        /// otherwise the integer done count is returned.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public double NoOfDonePallets
        {
            get
            {
                if (NoOfDonePalletsCount == (int)Math.Ceiling(NoOfPalletsCount))
                { return NoOfPalletsCount; }
                return NoOfDonePalletsCount;
            }
        }

        /// <summary>
        /// Uses the same substitution as NoOfDonePallets, so a finished order of 2.5 pallets shows
        /// the fractional count on both sides instead of 3 against 2.5. The numbers are formatted
        /// with the current culture.
        /// </summary>
        [Ignore]
        public string ScannedPalletsText
        {
            get
            {
                if (NoOfDonePalletsCount == (int)Math.Ceiling(NoOfPalletsCount))
                    return $"{NoOfPalletsCount} / {NoOfPalletsCount}";
                return $"{NoOfDonePalletsCount} / {NoOfPalletsCount}";
            }
        }

        /// <summary>
        /// Uses the stored TotalNoOfDonePallets, not the done count that IsTotalPalletsDone
        /// compares.
        /// </summary>
        [Ignore]
        public string ScannedTotalPalletsText
        {
            get
            {
                return $"{TotalNoOfDonePallets} / {TotalNoOfPalletsCount}";
            }
        }

        /// <summary>
        /// True only when the pallet count rounds up to a non-zero value and the done count equals
        /// it, so with no pallets set it stays false.
        /// </summary>
        [Ignore]
        public bool IsPalletsDone
        {
            get
            {
                if ((int)Math.Ceiling(NoOfPalletsCount) != 0 && NoOfDonePalletsCount == (int)Math.Ceiling(NoOfPalletsCount))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Compares the done count with the rounded-up total. There is no zero check, so a missing
        /// total together with no done pallets gives true.
        /// </summary>
        [Ignore]
        public bool IsTotalPalletsDone
        {
            get
            {
                if (NoOfDonePalletsCount == (int)Math.Ceiling(TotalNoOfPalletsCount))
                    return true;
                return false;
            }
        }

        [Ignore]
        public int NoOfDonePalletsCount
        {
            get
            {
                if (NoOfDonePalletsRound != null)
                    return NoOfDonePalletsRound.Value;
                return 0;
            }
        }

        /// <summary>
        /// Commas become dots and the text is parsed with en-US rules, so "3,5" and "3.5" both give
        /// 3.5. Text that fails to parse leaves TryParse's 0.
        /// </summary>
        [Ignore]
        public double TotalNoOfPalletsCount
        {
            get
            {
                if (string.IsNullOrEmpty(TotalNoOfPallets))
                    return 0;
                double palletCount = 0;
                double.TryParse(TotalNoOfPallets.Replace(",", "."), NumberStyles.Any, new CultureInfo("en-US"), out palletCount);
                return palletCount;
            }
        }

        public string OrganisationId { get; set; }
        public DateTime? PODeliveryDate { get; set; }

        /// <summary>
        /// In a .NET custom format the "/" is replaced by the current culture's date separator, so
        /// the output may not contain slashes.
        /// </summary>
        public string PODeliveryDateStr
        {
            get
            {
                return PODeliveryDate?.ToString("dd/MM/yyyy") ?? string.Empty;
            }
        }

        /// <summary>
        /// MMM gives the current culture's abbreviated month name, which is then upper-cased (JAN
        /// in English). The result is empty when no date is set.
        /// </summary>
        public string PODeliveryMonth
        {
            get
            {
                return PODeliveryDate?.ToString("MMM").ToUpper() ?? string.Empty;
            }
        }

        public string PODeliveryDay
        {
            get
            {
                return PODeliveryDate?.ToString("dd") ?? string.Empty;
            }
        }

        public string LineNumber { get; set; }
        public string SubLineNumber { get; set; }
        public DateTime? ConfirmedDlv { get; set; }

        public string NoOfPallets { get; set; }

        /// <summary>
        /// Uses the same lenient parsing as TotalNoOfPalletsCount; the pallet checks and
        /// GetMissingQty round this value up.
        /// </summary>
        [Ignore]
        public double NoOfPalletsCount
        {
            get
            {
                if (string.IsNullOrEmpty(NoOfPallets))
                    return 0;
                double palletCount = 0;
                double.TryParse(NoOfPallets.Replace(",", "."), NumberStyles.Any, new CultureInfo("en-US"), out palletCount);
                return palletCount;
            }
        }

        [JsonIgnore]
        [Ignore]
        public bool IsHidden { get; set; }

        [JsonIgnore]
        [Ignore]
        public bool HasDespatchAdvices { get; set; }


        /// <summary>
        /// Writes the sum back with the current culture's ToString. Because the getter turns commas
        /// into dots, a comma decimal written here still parses on the next read: "1,5" plus 1
        /// stores "2.5" or "2,5", and both read back as 2.5.
        /// </summary>
        public void AddNoOfPallets(double val)
        {
            NoOfPallets = (NoOfPalletsCount + val).ToString();
        }

        /// <summary>
        /// Lists only the non-empty fields, one per line, each ending in a newline, and returns an
        /// empty string when nothing is set. Dates use dots here, unlike PODeliveryDateStr.
        /// </summary>
        public override string ToString()
        {
            string toReturnValue = string.Empty;
            if (!string.IsNullOrEmpty(Purchaseorder))
                toReturnValue += ("PurchaseOrder: " + Purchaseorder) + Environment.NewLine;
            if (!string.IsNullOrEmpty(ContainerNo))
                toReturnValue += ("ContainerNo: " + ContainerNo) + Environment.NewLine;
            if (!string.IsNullOrEmpty(LineNumber))
                toReturnValue += ("LineNo: " + LineNumber) + Environment.NewLine;
            if (!string.IsNullOrEmpty(SubLineNumber))
                toReturnValue += ("SubLineNo: " + SubLineNumber) + Environment.NewLine;
            if (!string.IsNullOrEmpty(GTIN))
                toReturnValue += ("GTIN: " + GTIN) + Environment.NewLine;
            if (!string.IsNullOrEmpty(Supplier))
                toReturnValue += ("Supplier: " + Supplier) + Environment.NewLine;
            if (!string.IsNullOrEmpty(Carrier))
                toReturnValue += ("Carrier: " + Carrier) + Environment.NewLine;
            if (!string.IsNullOrEmpty(GlobalShipment))
                toReturnValue += ("GlobalShipment: " + GlobalShipment) + Environment.NewLine;
            if (!string.IsNullOrEmpty(TotalNoOfPallets))
                toReturnValue += ("TotalNoOfPallets: " + TotalNoOfPallets) + Environment.NewLine;
            if (PODeliveryDate != null)
                toReturnValue += ("PODeliveryDate: " + PODeliveryDate?.ToString("dd.MM.yyyy")) + Environment.NewLine;
            if (ConfirmedDlv != null)
                toReturnValue += ("ConfirmedDlv: " + ConfirmedDlv?.ToString("dd.MM.yyyy")) + Environment.NewLine;

            return toReturnValue;
        }

        /// <summary>
        /// Rebuilds the full map on every call; a missing or whitespace-only value returns the name
        /// paired with "N/A".
        /// </summary>
        public Tuple<string, string> GetDim(string dimName)
        {
            Dictionary<string, string> dims = GetDims();
            if (dims.ContainsKey(dimName) && !string.IsNullOrWhiteSpace(dims[dimName]))
            {
                string d = dims[dimName];
                return new Tuple<string, string>(dimName, d);
            }
            return new Tuple<string, string>(dimName, "N/A");
        }
        /// <summary>
        /// Returns one entry per requested name, with missing ones as "N/A". A name listed twice
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetDims(List<string> dimNames)
        {

            Dictionary<string, string> dimsReturn = new Dictionary<string, string>();
            Dictionary<string, string> dims = GetDims();
            foreach (string dimName in dimNames)
            {
                if (dims.ContainsKey(dimName) && !string.IsNullOrWhiteSpace(dims[dimName]))
                {
                    string d = dims[dimName];
                    dimsReturn.Add(dimName, d);
                }
                else
                {
                    dimsReturn.Add(dimName, "N/A");
                }
            }
            return dimsReturn;
        }
        /// <summary>
        /// Text fields appear only when non-empty, while the five plain QTY keys are always
        /// present, with "0" as the fallback. Quantities go through the truncating int wrappers.
        /// Some values are added under two keys so that a lookup by either name succeeds. Every key
        /// is distinct, so Add cannot throw here.
        /// </summary>
        public Dictionary<string, string> GetDims()
        {
            Dictionary<string, string> dims = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(Purchaseorder))
                dims.Add("PurchaseOrder", Purchaseorder);

            if (!string.IsNullOrEmpty(OrderReference))
                dims.Add("OrderReference", OrderReference);

            if (!string.IsNullOrEmpty(GlobalShipment))
                dims.Add("GlobalShipmentIdentificationNumber", GlobalShipment);

            if (!string.IsNullOrEmpty(GSIN))
                dims.Add("GSIN", GSIN);

            if (!string.IsNullOrEmpty(GTIN))
                dims.Add("GTIN", GTIN);

            if (!string.IsNullOrEmpty(SSCC))
                dims.Add("SSCC", SSCC);

            if (!string.IsNullOrEmpty(ContainerNo))
                dims.Add("ContainerNo", ContainerNo);

            if (!string.IsNullOrEmpty(Supplier))
                dims.Add("Supplier", Supplier);

            if (!string.IsNullOrEmpty(TradeItemName))
                dims.Add("TradeItemName", TradeItemName);

            if (!string.IsNullOrEmpty(ExternalTradeItemNo))
                dims.Add("ExternalTradeItemNo", ExternalTradeItemNo);

            if (!string.IsNullOrEmpty(TotalNoOfPallets))
                dims.Add("TotalNoOfPallets", TotalNoOfPallets);

            if (!string.IsNullOrEmpty(NoOfPallets))
                dims.Add("NoOfPallets", NoOfPallets);

            if (QTYOrderd != null)
                dims.Add("PurchaseOrderQTYOrderd", QTYOrderd.Value.ToString());

            if (NoOfRPackPrPallet != null)
                dims.Add("NoOfRPackPrPallet", NoOfRPackPrPallet.Value.ToString());

            // Prefers a positive units-per-pallet figure, otherwise a positive ordered quantity;
            // if neither is positive, the key is left out.
            if (NoOfRPackPrPallet != null && NoOfRPackPrPallet.Value > 0)
                dims.Add("NumberOfUnitsContained", NoOfRPackPrPallet.Value.ToString());
            else if (QTYOrderd != null && QTYOrderd.Value > 0)
                dims.Add("NumberOfUnitsContained", QTYOrderd.Value.ToString());

            if (QTYDeliverd != null)
                dims.Add("PurchaseOrderQTYDeliverd", QTYDeliverd.Value.ToString());

            if (!string.IsNullOrEmpty(ExternalOrgId))
                dims.Add("ExternalOrgId", ExternalOrgId);

            if (!string.IsNullOrEmpty(SupplierExternalID))
                dims.Add("SupplierExternalID", SupplierExternalID);

            // SupplierID falls back to SupplierExternalID when SupplierId is empty.
            if (!string.IsNullOrEmpty(SupplierId))
                dims.Add("SupplierID", SupplierId);
            else if (!string.IsNullOrEmpty(SupplierExternalID))
                dims.Add("SupplierID", SupplierExternalID);

            if (!string.IsNullOrEmpty(SupplierTradeItemNo))
            {
                dims.Add("SupplierTradeItemNumber", SupplierTradeItemNo);
                dims.Add("SupplierTradeItemNo", SupplierTradeItemNo);
            }

            if (!string.IsNullOrEmpty(LineNumber))
            {
                dims.Add("OrderLineNumber", LineNumber);
                dims.Add("LineNumber", LineNumber);
            }

            if (!string.IsNullOrEmpty(SubLineNumber))
                dims.Add("OrderSubLineNumber", SubLineNumber);

            if (!string.IsNullOrEmpty(OrderLineUnit))
                dims.Add("OrderLineUnit", OrderLineUnit);

            if (QTYOrderd != null)
                dims.Add("QTYOrderd", QTYOrderd.Value.ToString());
            else
                dims.Add("QTYOrderd", "0");

            if (QTYConfirmed != null)
                dims.Add("QTYConfirmed", QTYConfirmed.Value.ToString());
            else
                dims.Add("QTYConfirmed", "0");

            if (QTYDeliverd != null)
                dims.Add("QTYDeliverd", QTYDeliverd.Value.ToString());
            else
                dims.Add("QTYDeliverd", "0");

            if (QTYReceived != null)
                dims.Add("QTYReceived", QTYReceived.Value.ToString());
            else
                dims.Add("QTYReceived", "0");

            if (QTYRemaining != null)
                dims.Add("QTYRemaining", QTYRemaining.Value.ToString());
            else
                dims.Add("QTYRemaining", "0");

            if (!string.IsNullOrEmpty(NoOfRPacks))
                dims.Add("NoOfRPacks", NoOfRPacks);

            if (!string.IsNullOrEmpty(Carrier))
                dims.Add("Carrier", Carrier);

            if (!string.IsNullOrEmpty(Warehouse))
                dims.Add("Warehouse", Warehouse);

            if (!string.IsNullOrEmpty(AgreementNo))
                dims.Add("AgreementNo", AgreementNo);

            if (!string.IsNullOrEmpty(UnitOfMeasure))
                dims.Add("UnitOfMeasure", UnitOfMeasure);

            return dims;
        }

        /// <summary>
        /// Returns the expected units minus the units received. Example: 40 per pallet with
        /// NoOfPallets "2,5", which rounds up to 3, gives 120 expected; with 50 received, 70 is
        /// returned.
        /// </summary>
        public int GetMissingQty()
        {
            int missingQty = 0;

            if (NoOfRPackPrPallet != null && NoOfRPackPrPallet.Value > 0)
            {
                missingQty = NoOfRPackPrPallet.Value;

                // Pallet counts of 1 or less, including 0, keep the single-pallet amount.
                if (Math.Ceiling(NoOfPalletsCount) > 1)
                    missingQty = missingQty * (int)Math.Ceiling(NoOfPalletsCount);

                // A received quantity above the expected amount is not subtracted, so the full
                // expected amount is returned in that case.
                if (QTYReceived != null && QTYReceived.Value <= missingQty)
                    missingQty = missingQty - QTYReceived.Value;
            }
            else if (QTYOrderd != null && QTYOrderd.Value > 0)
            {
                // Without a positive per-pallet figure, the ordered quantity is the expected
                // amount; if neither is positive, 0 is returned.
                missingQty = QTYOrderd.Value;

                if (QTYReceived != null && QTYReceived.Value <= missingQty)
                    missingQty = missingQty - QTYReceived.Value;
            }

            return missingQty;
        }
    }
}
