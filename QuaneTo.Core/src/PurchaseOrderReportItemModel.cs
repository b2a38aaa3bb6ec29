/*
 * Holds one purchase-order line for a receiving report, copying its identifiers from a
 * PurchaseOrder and tracking progress either by pallets or by quantity, depending on the count
 * type given at construction. The constructor sets the starting counts and the completion flag.
 * Update later adds deltas to both the scanned and the target counts, recomputes completion and
 * raises change notifications, so bound views refresh the Scanned text and the flag.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public class PurchaseOrderReportItemModel : MvxNotifyPropertyChanged
    {
        public PurchaseOrder PurchaseOrder { get; private set; }

        public string DesAdvInfo { get; private set; }

        public bool NoPOMode { get; private set; }

        public PODataCountType CountType { get; private set; }

        public bool IsCompleted { get; private set; }

        public string GTIN { get; private set; }

        public string ItemNo { get; private set; }

        public string ItemName { get; private set; }

        public string LineNumber { get; private set; }

        public string SubLineNumber { get; private set; }

        public int NumberOfPalletsToScan { get; private set; }

        public int ScannedPallets { get; private set; }

        public int QTYOrderd { get; private set; }

        public int QTYReceived { get; private set; }

        /// <summary>
        /// Display text for progress. Pallet mode puts spaces around the slash, as in "2 / 3",
        /// while quantity mode does not, as in "5/10".
        /// </summary>
        public string Scanned
        {
            get
            {
                if (CountType == PODataCountType.Pallet)
                {
                    return $"{ ScannedPallets} / { NumberOfPalletsToScan}";
                }
                return $"{QTYReceived}/{QTYOrderd}";
            }
        }

        public PurchaseOrderReportItemModel(PODataCountType countType, PurchaseOrder purchaseOrder, int scannedPallets, int scannedQTY, bool noPOMode, string desAdvInfo)
        {
            PurchaseOrder = purchaseOrder;
            NoPOMode = noPOMode;
            DesAdvInfo = desAdvInfo;
            CountType = countType;
            GTIN = purchaseOrder.GTIN;
            ItemNo = purchaseOrder.ExternalTradeItemNo;
            ItemName = purchaseOrder.TradeItemName;
            LineNumber = purchaseOrder.LineNumber;
            SubLineNumber = purchaseOrder.SubLineNumber;
            ScannedPallets = scannedPallets;
            // The pallet target rounds a fractional pallet count up, so 2.3 pallets needs 3 scans.
            NumberOfPalletsToScan = (int)System.Math.Ceiling(purchaseOrder.NoOfPalletsCount);
            QTYReceived = scannedQTY;
            // A missing ordered quantity counts as 0, so any received amount, even 0, meets the
            // target.
            QTYOrderd = purchaseOrder.QTYOrderd == null ? 0 : (int)purchaseOrder.QTYOrderd;

            // Completion compares only the counter pair that matches the count type; the other
            // pair is stored but ignored here.
            if (CountType == PODataCountType.Pallet)
            {
                if (scannedPallets >= NumberOfPalletsToScan)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }
            else
            {
                if (QTYReceived >= QTYOrderd)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }
        }

        /// <summary>
        /// Merges another scan of the same line. All four arguments are deltas, targets included,
        /// so an item at 2 / 3 pallets updated with (1, 2, ...) becomes 3 / 5 and stays incomplete.
        /// </summary>
        public void Update(int scannedPalletsToAdd, int numberOfPalletsToScanToAdd, int scannedQTYToAdd, int qtyToScanToAdd)
        {
            ScannedPallets += scannedPalletsToAdd;
            NumberOfPalletsToScan += numberOfPalletsToScanToAdd;

            QTYReceived += scannedQTYToAdd;
            QTYOrderd += qtyToScanToAdd;

            if (CountType == PODataCountType.Pallet)
            {
                if (ScannedPallets >= NumberOfPalletsToScan)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }
            else
            {
                if (QTYReceived >= QTYOrderd)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }

            // Only Scanned and IsCompleted are announced; the underlying counters change without
            // notification, so views should bind to these two.
            RaisePropertyChanged(() => Scanned);
            RaisePropertyChanged(() => IsCompleted);
        }

        public override string ToString()
        {
            var result = string.Empty;

            // Identifies the item by GTIN when one is present, otherwise by the item number.
            result += !string.IsNullOrEmpty(GTIN) ? "GTIN : " + GTIN + "\n" : "Item No : " + ItemNo + "\n";
            result += ItemName + "\n";
            result += "Line No: " + LineNumber + "." + SubLineNumber + "\n";
            result += "Scanned: " + Scanned;

            return result;
        }
    }
}
