/*
 * Lays out a questionnaire list, picking a layout per cell type, and wires the QR-code and barcode
 * cells so that reading a code can move focus back to the cell's text box. Each bind of a
 * CellQrcodeBarcodeCategory tags its edit text with the position, points both scan buttons' tags
 * at that edit text and hands the cell a focus action; a CellCustomValueCategory gets only a focus
 * action. A scan button click stores the edit text in barcodeEditTextToFocus and subscribes to the
 * cell's PropertyChanged. When TradeItemsAutoComplete next changes, the handler detaches itself
 * and, for more than one entry, focuses the stored box after 500 ms and clears it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;

namespace QuaneTo.Droid
{
    public class QuestionsMvxRecyclerAdapter : MvxRecyclerAdapter
    {
        Context context;
        /// <summary>
        /// Edit text waiting to be focused after a scan; set by a button click and cleared once
        /// focus has been requested, so each stored value leads to at most one focus request.
        /// </summary>
        SelectableMvxAutoCompleteTextView barcodeEditTextToFocus;

        public QuestionsMvxRecyclerAdapter(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Checks run in order and the first match wins; the returned layout id is also the view
        /// type that InflateViewForHolder inflates. Strings are checked first and become category
        /// titles.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            if (item is string)
                return Resource.Layout.cell_category_title;
            if (item is CellMediaGallery)
                return Resource.Layout.cell_media_gallery;
            if (item is CellNote)
                return Resource.Layout.cell_note;
            if (item is CellFeedback)
                return Resource.Layout.cell_feedback;
            if (item is CellWorkInProgress)
                return Resource.Layout.cell_workInProgress;
            if (item is CellScale)
                return Resource.Layout.cell_scale;
            if (item is CellTemperature)
                return Resource.Layout.cell_temperature;
            if (item is CellCustomValueCategory)
                return Resource.Layout.cell_value;
            if (item is CellSingleSelectCategory)
                return Resource.Layout.cell_selectList;
            if (item is CellMultiSelectCategory)
                return Resource.Layout.cell_multiSelectList;
            if (item is CellRichTextCategory)
                return Resource.Layout.cell_richText;
            if (item is CellDateTimeCategory)
                return Resource.Layout.cell_dateTime;
            if (item is CellCheckBoxCategory)
                return Resource.Layout.cell_CheckBox;
            if (item is CellQrcodeBarcodeCategory)
                return Resource.Layout.cell_QrcodeBarcode;
            if (item is CellInfoCategory)
                return Resource.Layout.cell_info;
            if (item is CellGridCategory)
                return Resource.Layout.cell_grid;
            if (item is CellCategories)
                return Resource.Layout.cell_category;
            return Resource.Layout.cell_default;
        }

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var item = GetItem(position);

            if (item is CellQrcodeBarcodeCategory qrcodeCategory)
            {
                var valueEditText = holder.ItemView.FindViewById<SelectableMvxAutoCompleteTextView>(Resource.Id.valueEditText);
                if (valueEditText != null)
                {
                    // The position stored here lets the click handler find the item behind the
                    // edit text, since the buttons only reference the view.
                    valueEditText.Tag = position;
                }

                var readQrcodeBtn = holder.ItemView.FindViewById<ImageButton>(Resource.Id.readQrCodeBtn);
                if (readQrcodeBtn != null)
                {
                    // Removing before adding keeps a single handler on a recycled button that is
                    // bound many times.
                    readQrcodeBtn.Click -= QrcodeBtn_Click;
                    readQrcodeBtn.Click += QrcodeBtn_Click;
                    if (valueEditText != null)
                    {
                        readQrcodeBtn.Tag = valueEditText;
                    }
                }
                var readBarcodeBtn = holder.ItemView.FindViewById<ImageButton>(Resource.Id.readBarcodeBtn);
                if (readBarcodeBtn != null)
                {
                    readBarcodeBtn.Click -= QrcodeBtn_Click;
                    readBarcodeBtn.Click += QrcodeBtn_Click;
                    if (valueEditText != null)
                    {
                        readBarcodeBtn.Tag = valueEditText;
                    }
                }
                // A list copy of ItemsSource as it stands at bind time is passed with the focus
                // action; later changes to the source are not in it.
                var items = ItemsSource.Cast<object>().ToList();
                qrcodeCategory.SetFocusAction(() => 
                {
                    // The focus work is queued on the main thread and waits 500 ms before focusing
                    // the edit text and showing the soft keyboard; the top activity is resolved
                    // when the action runs, not at bind time.
                    Mvx.Resolve<IMvxMainThreadDispatcher>()?.RequestMainThreadAction(async () =>
                    {
                        await Task.Delay(500);
                        valueEditText.RequestFocus();
                        var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
                        if (currentActivity != null)
                            ActivityHelper.ShowSoftKeyboard(currentActivity.Activity);
                    });
                }, items);
            }
            else if (item is CellCustomValueCategory customValueItem)
            {
                var valueEditText = holder.ItemView.FindViewById<SelectableMvxAutoCompleteTextView>(Resource.Id.valueEditText);
                // Without an edit text the custom value cell gets no focus action at all.
                if (valueEditText != null)
                {
                    customValueItem.SetFocusAction(() => 
                    {
                        Mvx.Resolve<IMvxMainThreadDispatcher>()?.RequestMainThreadAction(async () =>
                        {
                            await Task.Delay(500);
                            valueEditText.RequestFocus();
                            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
                            if (currentActivity != null)
                                ActivityHelper.ShowSoftKeyboard(currentActivity.Activity);
                        });
                    });
                }
            }
            // Base binding runs after the custom wiring, so the layout's bindings are applied
            // last.
            base.OnBindViewHolder(holder, position);
        }
        
        /// <summary>
        /// Shared by both scan buttons; it does nothing unless the button's Tag holds an edit text
        /// whose own Tag holds a position.
        /// </summary>
        void QrcodeBtn_Click(object sender, EventArgs e)
        {
            if (sender is ImageButton btn && btn.Tag != null)
            {
                if (btn.Tag is SelectableMvxAutoCompleteTextView autoCompleteTextView && autoCompleteTextView != null)
                {
                    barcodeEditTextToFocus = autoCompleteTextView;
                    if (autoCompleteTextView.Tag != null)
                    {
                        // The position comes from the most recent bind of that edit text's holder.
                        var position = (int)autoCompleteTextView.Tag;
                        if (GetItem(position) is CellQrcodeBarcodeCategory qrcodeCategory)
                        {
                            // Each click adds one subscription, removed by the handler on the next
                            // TradeItemsAutoComplete change.
                            qrcodeCategory.PropertyChanged += CellQrcodeBarcodeCategory_PropertyChanged;
                        }
                    }
                }
            }
        }

        void CellQrcodeBarcodeCategory_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CellQrcodeBarcodeCategory.TradeItemsAutoComplete))
            {
                if (sender is CellQrcodeBarcodeCategory qrcodeCategory)
                {
                    qrcodeCategory.PropertyChanged -= CellQrcodeBarcodeCategory_PropertyChanged;
                    // A null list or one with at most one entry leaves focus alone, and
                    // barcodeEditTextToFocus keeps its value.
                    if (qrcodeCategory.TradeItemsAutoComplete != null && qrcodeCategory.TradeItemsAutoComplete.Count > 1)
                    {
                        SetBarcodeEditTextFocusIfNeeded();
                    }
                }
            }
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(viewType, parent, false);
        }

        /// <summary>
        /// Being async void, callers cannot await it. The null check happens before the delay, and
        /// the field is cleared only after focus is requested.
        /// </summary>
        public async void SetBarcodeEditTextFocusIfNeeded()
        {
            if (barcodeEditTextToFocus != null)
            {
                await Task.Delay(500);
                barcodeEditTextToFocus.RequestFocus();
                barcodeEditTextToFocus = null;
            }
        }
    }
}
