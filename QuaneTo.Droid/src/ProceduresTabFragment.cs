/*
 * Adapts the host activity's shared buttons while this tab's view exists: each view creation hides
 * two of them and attaches a click handler, and destruction detaches it.
 */
using System;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using QuaneTo.Core;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Fragment for the procedures tab. It hides the shared search and barcode buttons and routes
    /// the activity's sync button to this view model.
    /// </summary>
    public class ProceduresTabFragment : BasicFragment<ProceduresTabViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            (Activity as MainActivity).SearchButton.Visibility = ViewStates.Gone;
            (Activity as MainActivity).BarcodeButton.Visibility = ViewStates.Gone;
            (Activity as MainActivity).SyncButton.Click -= SyncButtonOnClick;
            (Activity as MainActivity).SyncButton.Click += SyncButtonOnClick;
            // The base view is discarded, so this bound layout is what appears.
            return this.BindingInflate(Resource.Layout.fragment_procedures_tab_layout, null);
        }

        public override void OnDestroy()
        {
            (Activity as MainActivity).SyncButton.Click -= SyncButtonOnClick;
            base.OnDestroy();
        }
        
        /// <summary>
        /// A click does nothing unless ViewModel is a ReportTypeSelectionViewModel with a command;
        /// the returned task is not awaited.
        /// </summary>
        private void SyncButtonOnClick(object sender, EventArgs e)
        {
            (ViewModel as ReportTypeSelectionViewModel)?.SyncDataCommand?.ExecuteAsync();
        }
    }
}
