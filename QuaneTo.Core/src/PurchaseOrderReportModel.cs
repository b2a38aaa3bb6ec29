/*
 * Aggregates a whole purchase order's report: overall pallet and quantity totals plus a list of
 * per-line PurchaseOrderReportItemModel entries. The constructor fixes the targets and starts the
 * scanned counts at zero. Each InsertPurchaseOrderReportItem call either merges into a matching
 * line through its Update or adds a new line seeded with the line's already-done counts. It then
 * adds to the running totals and recomputes completion. Completion and the Scanned text follow the
 * count type, pallet or quantity.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace QuaneTo.Core
{
    public class PurchaseOrderReportModel : MvxNotifyPropertyChanged
    {
        public bool NoPOMode { get; private set; }

        public PODataCountType CountType { get; private set; }

        public string PurchaseOrder { get; private set; }

        /// <summary>
        /// Stays null when the caller passes no list.
        /// </summary>
        public List<string> PurchaseOrders { get; private set; }

        public int TotalNumberOfPallets { get; private set; }

        public int ScannedNumberOfPallets { get; private set; }

        public int TotalQTYOrderd { get; private set; }

        public int TotalQTYReceived { get; private set; }

        public bool IsCompleted { get; private set; }

        public string Scanned
        {
            get
            {
                if (CountType == PODataCountType.Pallet)
                {
                    return $"{ScannedNumberOfPallets} / {TotalNumberOfPallets}";
                }
                return $"{TotalQTYReceived}/{TotalQTYOrderd}";
            }
        }

        /// <summary>
        /// Created by the first insert, so it is null until then.
        /// </summary>
        public List<PurchaseOrderReportItemModel> PurchaseOrderReportItems { get; private set; }

        public PurchaseOrderReportModel(PODataCountType countType, string purchaseOrder, int totalNumberOfPallets, int totalQTYOrderd, List<string> purchaseOrders = null, bool noPOMode = false)
        {
            CountType = countType;
            NoPOMode = noPOMode;
            PurchaseOrder = purchaseOrder;
            PurchaseOrders = purchaseOrders;

            // Scanned counts start at zero, so completion here is true only when the target is 0
            // or less.
            if (countType == PODataCountType.Pallet)
            {
                ScannedNumberOfPallets = 0;
                TotalNumberOfPallets = totalNumberOfPallets;

                if (ScannedNumberOfPallets >= TotalNumberOfPallets)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }

            TotalQTYReceived = 0;
            TotalQTYOrderd = totalQTYOrderd;

            // For a count type other than Pallet or Quantity, the flag keeps its default of false.
            if (countType == PODataCountType.Quantity)
            {
                if (TotalQTYReceived >= TotalQTYOrderd)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }
        }

        public void InsertPurchaseOrderReportItem(PurchaseOrder purchaseOrder, int scannedPallets, int scannedQTY, string desAdvInfo = null)
        {
            if (PurchaseOrderReportItems == null)
            {
                PurchaseOrderReportItems = new List<PurchaseOrderReportItemModel>();
            }

            // A line matches when the purchase order number, line and sub-line are the same, and
            // either the GTIN or the item number is equal when compared as 64-bit integers, so
            // leading zeros do not matter. Convert.ToInt64 turns a null string into 0 and throws
            // FormatException on non-numeric text.
            var existingPurchaseOrderItem = PurchaseOrderReportItems.FirstOrDefault(x => (System.Convert.ToInt64(x.GTIN) == System.Convert.ToInt64(purchaseOrder.GTIN) || System.Convert.ToInt64(x.ItemNo) == System.Convert.ToInt64(purchaseOrder.ExternalTradeItemNo)) && (x.LineNumber == purchaseOrder.LineNumber && x.SubLineNumber == purchaseOrder.SubLineNumber) && x.PurchaseOrder.Purchaseorder == purchaseOrder.Purchaseorder);

            if (existingPurchaseOrderItem != null)
            {

                // For a repeat line, the line's own pallet and quantity targets are added again to
                // the item's targets, while the report's total targets stay unchanged.
                var numOfPalletsToScan = (int)System.Math.Ceiling(purchaseOrder.NoOfPalletsCount);
                var itemQTYOrderd = purchaseOrder.QTYOrderd == null ? 0 : (int)purchaseOrder.QTYOrderd;

                existingPurchaseOrderItem.Update(scannedPallets, numOfPalletsToScan, scannedQTY, itemQTYOrderd);
            }
            else
            {
                // A new line starts from what the order already records as done plus this scan;
                // for example, 1 done pallet and 2 scanned gives 3.
                int qttyPallets = scannedPallets + purchaseOrder.NoOfDonePalletsCount;
                int qttyQtyReceived = scannedQTY + (purchaseOrder.QTYReceived == null ? 0 : (int)purchaseOrder.QTYReceived);

                PurchaseOrderReportItems.Add(new PurchaseOrderReportItemModel(CountType, purchaseOrder, qttyPallets, qttyQtyReceived, NoPOMode, desAdvInfo));

                // Only the previously done part is added here. The scan itself is added below for
                // both branches, so the totals for a new line grow by 1 + 2 = 3 in the example
                // above.
                ScannedNumberOfPallets += purchaseOrder.NoOfDonePalletsCount;
                TotalQTYReceived += purchaseOrder.QTYReceived == null ? 0 : (int)purchaseOrder.QTYReceived;
            }

            ScannedNumberOfPallets += scannedPallets;
            TotalQTYReceived += scannedQTY;

            // Rechecked against the targets set in the constructor, which inserts never change.
            if (CountType == PODataCountType.Pallet)
            {
                if (ScannedNumberOfPallets >= TotalNumberOfPallets)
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
                if (TotalQTYReceived >= TotalQTYOrderd)
                {
                    IsCompleted = true;
                }
                else
                {
                    IsCompleted = false;
                }
            }

            RaisePropertyChanged(() => Scanned);
            RaisePropertyChanged(() => IsCompleted);
        }
    }
}
