/*
 * Carries an order header and its detail lines for confirmation. The sender is tested as
 * PurchaseOrderModel first, then as DespatchAdviceModel, and only the matching pair of properties
 * is filled. Any other sender leaves all four properties null. A detail list is null when the
 * header's detail collection is null.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core
{
    public class ConfirmOrderMessage : MvxMessage
    {
        public IPurchaseOrder PurchaseOrderHeader { get; private set; }
        public List<IPurchaseOrder> PurchaseOrders { get; private set; }
        public IDespatchAdvice DespatchAdviceHeader { get; private set; }
        public List<IDespatchAdvice> DespatchAdvices { get; private set; }

        public ConfirmOrderMessage(object sender)
            : base(sender)
        {
            var headerPurchaseOrder = sender as PurchaseOrderModel;
            if (headerPurchaseOrder != null)
            {
                PurchaseOrderHeader = headerPurchaseOrder;
                PurchaseOrders = headerPurchaseOrder.PurchaseOrderDetails?.Select(x => (IPurchaseOrder)x).ToList();
            }
            else
            {
                var headerDespatchAdvice = sender as DespatchAdviceModel;
                if (headerDespatchAdvice != null)
                {
                    DespatchAdviceHeader = headerDespatchAdvice;
                    DespatchAdvices = headerDespatchAdvice.DespatchAdviceDetails?.Select(x => (IDespatchAdvice)x).ToList();
                }
            }
        }
    }
}
