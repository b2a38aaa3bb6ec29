/*
 * Shows a PurchaseOrderReportModel with an accept action and an optional cancel action.
 */
using System;

namespace QuaneTo.Core
{
    public interface IPurchaseOrderReport
    {
        void ShowReport(PurchaseOrderReportModel report, Action acceptAction, Action cancelAction = null);
    }
}
