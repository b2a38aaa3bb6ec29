/*
 * Shows a full-screen purchase-order report as a dialog. DroidPurchaseOrderReport creates it from
 * the top activity and calls Show. Show then inflates the layout, applies branding colors and
 * translated labels, and fills a list through PurchaseOrderReportListAdapter. The header section
 * depends on whether the report is in no-PO mode. Send and Back close the dialog, run the accept
 * or cancel action, then drop both actions.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Graphics.Drawable;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace QuaneTo.Droid
{
    public class PurchaseOrderReportDialog : Java.Lang.Object
    {
        /// <summary>
        /// Created by Show and cancelled by Hide. It stays null if Show failed before the dialog
        /// was constructed.
        /// </summary>
        Dialog dialog;
        private Activity activity;

        Context context;
        /// <summary>
        /// Both actions are cleared after the first button press, so at most one of them runs once
        /// per dialog.
        /// </summary>
        Action acceptAction;
        Action cancelAction;
        private PurchaseOrderReportModel report;

        public PurchaseOrderReportDialog(Activity activity, PurchaseOrderReportModel report, Action acceptAction, Action cancelAction)
        {
            this.activity = activity;
            context = activity;
            this.acceptAction = acceptAction;
            this.cancelAction = cancelAction;
            this.report = report;
        }

        public void Show()
        {
            try
            {
                // Inflated without a parent; the dialog becomes its container through
                // SetContentView below.
                var contentView = LayoutInflater.From(context).Inflate(Resource.Layout.popup_purchase_order_report, null);

                var _translatePlugin = Mvx.Resolve<ITranslatePlugin>();
                var _viewState = Mvx.Resolve<ViewState>();
                                
                var list = contentView.FindViewById<Android.Widget.ListView>(Resource.Id.listView);
                var adapter = new PurchaseOrderReportListAdapter(this.activity, report.PurchaseOrderReportItems, _translatePlugin);
                list.Adapter = adapter;

                contentView.FindViewById<LinearLayout>(Resource.Id.header).SetBackgroundColor(Utils.ColorExtension.GetColor(_viewState.Branding.TopbarColor));

                // In no-PO mode the purchase-order header block is hidden and a different title is
                // used. Otherwise the order number and scanned summary are filled.
                if (report.NoPOMode)
                {
                    contentView.FindViewById<TextView>(Resource.Id.title).Text = _translatePlugin.GetText("DespatchAdviceReport");
                    contentView.FindViewById<RelativeLayout>(Resource.Id.layout1).Visibility = ViewStates.Gone;
                }
                else
                {
                    contentView.FindViewById<TextView>(Resource.Id.title).Text = _translatePlugin.GetText("PurchaseOrderReport");
                    contentView.FindViewById<TextView>(Resource.Id.purchaseOrderLabel).Text = _translatePlugin.GetText("PurchaseOrder");
                    contentView.FindViewById<TextView>(Resource.Id.purchaseOrder).Text = report.PurchaseOrder;

                    contentView.FindViewById<TextView>(Resource.Id.scanned).Text = _translatePlugin.GetText("Scanned");
                    var scanned = contentView.FindViewById<TextView>(Resource.Id.scannedValue);
                    scanned.Text = report.Scanned;
                    // Green marks a completed report and red an incomplete one. The same rule is
                    // applied to each list row.
                    scanned.SetTextColor(report.IsCompleted ? Android.Graphics.Color.Green : Android.Graphics.Color.Red);

                }

                var btnSend = contentView.FindViewById<Button>(Resource.Id.btnSend);
                btnSend.Text = _translatePlugin.GetText("SendBtn");
                btnSend.SetBackgroundColor(Utils.ColorExtension.GetColor(_viewState.Branding.ButtonColor));
                btnSend.Click += AcceptButtonClick;

                var btnBack = contentView.FindViewById<Button>(Resource.Id.btnBack);
                btnBack.Text = _translatePlugin.GetText("BackBtn");
                btnBack.SetTextColor(Utils.ColorExtension.GetColor(_viewState.Branding.ButtonColor));
                btnBack.Click += CancelButtonClick;

                var backBackground = btnBack.Background;
                // Wrapping through DrawableCompat gives a drawable that accepts the tint on every
                // supported API level. The wrapped drawable must then be set back on the button.
                backBackground = DrawableCompat.Wrap(backBackground);
                DrawableCompat.SetTint(backBackground, (int) (Utils.ColorExtension.GetColor(_viewState.Branding.ButtonColor)));
                btnBack.SetBackgroundDrawable(backBackground);
                
                dialog = new Dialog(context, Android.Resource.Style.ThemeLightNoTitleBarFullscreen);
                // Not cancelable, so the back key and outside touches do not close it. Only the
                // two buttons lead to Hide and the actions.
                dialog.SetCancelable(false);
                dialog.SetContentView(contentView);
                dialog.Show();
            }
            catch (System.Exception exception)
            {
                // An exception anywhere in Show is logged to both loggers and the dialog is not
                // shown. Neither action runs.
                Galnolio.MvvmCross.Logger.Logger.Instance.Error("PO Report dialog error.\n\n"+exception.ToString());
                QuaneTo.Core.Utils.Logger.Instance.SendLog("PO Report dialog error.\n\n" + exception.ToString(), exception.StackTrace, QuaneTo.DataAccess.LogType.Error);
            }
        }
        
        /// <summary>
        /// The order matters: the dialog closes first, then the caller's action runs, then both
        /// actions are cleared so a repeated click invokes nothing.
        /// </summary>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            Hide();
            cancelAction?.Invoke();
            ClearActions();
        }

        private void AcceptButtonClick(object sender, EventArgs e)
        {
            Hide();
            acceptAction?.Invoke();
            ClearActions();
        }

        private void Hide()
        {
            if (dialog != null)
            {
                // Cancel dismisses the dialog; the null check covers a Show that failed early.
                dialog.Cancel();                
            }
        }

        private void ClearActions()
        {
            cancelAction = null;
            acceptAction = null;
        }
    }

    public class DroidPurchaseOrderReport : IPurchaseOrderReport
    {
        public void ShowReport(PurchaseOrderReportModel report, Action acceptAction, Action cancelAction)
        {
            var dialog = new PurchaseOrderReportDialog(Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity, report, acceptAction, cancelAction);
            dialog.Show();
        }      
    }


    /// <summary>
    /// Supplies one row per report item. The item's position doubles as its id.
    /// </summary>
    public class PurchaseOrderReportListAdapter : BaseAdapter<PurchaseOrderReportItemModel>
    {
        Activity context;
        private List<PurchaseOrderReportItemModel> list;
        private ITranslatePlugin translatePlugin;

        public PurchaseOrderReportListAdapter(Activity context, List<PurchaseOrderReportItemModel> list, ITranslatePlugin translatePlugin)
        {
            this.context = context;
            this.list = list;
            this.translatePlugin = translatePlugin;
        }

        public override PurchaseOrderReportItemModel this[int position] => list[position];
        public override int Count => list.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            // Recycled row views are reused, so every field that can differ between items is
            // reassigned below.
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.purchase_order_list_item, null);

            if (list[position].NoPOMode)
            {
                // In no-PO mode the order and shipment rows are made visible only when the item
                // has a value for them.
                if (list[position].PurchaseOrder?.Purchaseorder != null)
                {
                    view.FindViewById<TextView>(Resource.Id.lblPurchaseOrder).Text = "Order";
                    view.FindViewById<TextView>(Resource.Id.purchaseOrder).Text = list[position].PurchaseOrder?.Purchaseorder;

                    view.FindViewById<TextView>(Resource.Id.lblPurchaseOrder).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.purchaseOrder).Visibility = ViewStates.Visible;
                }

                if (list[position].DesAdvInfo != null)
                {

                    view.FindViewById<TextView>(Resource.Id.lblShipment).Text = "Shipment";
                    view.FindViewById<TextView>(Resource.Id.shipment).Text = list[position].DesAdvInfo;

                    view.FindViewById<TextView>(Resource.Id.lblShipment).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.shipment).Visibility = ViewStates.Visible;
                }
            }
            else
            {
                // With a purchase order, the order and shipment rows are always hidden.
                view.FindViewById<TextView>(Resource.Id.lblPurchaseOrder).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.purchaseOrder).Visibility = ViewStates.Gone;

                view.FindViewById<TextView>(Resource.Id.lblShipment).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.shipment).Visibility = ViewStates.Gone;
            }

            view.FindViewById<TextView>(Resource.Id.lblLineNo).Text = "Line No";


            // A sub-line is appended with a dot. For example, LineNumber "10" with SubLineNumber
            // "2" shows "10.2", while an empty sub-line shows "10".
            if (String.IsNullOrEmpty(list[position].SubLineNumber))
            {

                view.FindViewById<TextView>(Resource.Id.lineNo).Text = list[position].LineNumber;

            }
            else
            {

                view.FindViewById<TextView>(Resource.Id.lineNo).Text = list[position].LineNumber + "." + list[position].SubLineNumber;

            }
            view.FindViewById<TextView>(Resource.Id.lblGtin).Text = "GTIN";
            view.FindViewById<TextView>(Resource.Id.gtin).Text = list[position].GTIN;
            view.FindViewById<TextView>(Resource.Id.itemName).Text = list[position].ItemName;

            view.FindViewById<TextView>(Resource.Id.scanned).Text = translatePlugin.GetText("Scanned");
            var scanned = view.FindViewById<TextView>(Resource.Id.scannedValue);
            scanned.Text = list[position].Scanned;
            scanned.SetTextColor(list[position].IsCompleted ? Android.Graphics.Color.Green : Android.Graphics.Color.Red);
          
            return view;
        }
    }
}
