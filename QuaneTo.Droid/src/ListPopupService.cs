/*
 * Shows a selectable list dialog and returns the chosen item as a task.
 */
using System.Collections.Generic;
using QuaneTo.Core;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System.Threading.Tasks;
using System.Threading;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.OS;
using MvvmCross.Binding.Droid.Target;
using Android.Views.InputMethods;
using Android.Content;
using Android.Views;
using Android.App;
using MvvmCross.Platform.Droid.Views;

namespace QuaneTo.Droid
{
    public class ListPopupService : IListPopup
    {
        public Task<ListPopupItem> Show(string title, List<ListPopupItem> list, bool backEnabled = true, bool isSearchEnabled = false, System.Func<string, CancellationToken, List<ListPopupItem>> searchCustomAction = null)
        {
            // The work runs on a pool thread so that blocking on the event below does not hold the
            // caller.
            return Task.Run(()=> {
                AutoResetEvent autoResetEvent = new AutoResetEvent(false);

                ListPopupItem result = null;

                var dialog = new ListPopupViewDialog(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity, title, list, (ListPopupItem item) => {
                    result = item;

                    // The dialog's selection callback stores the item and releases the waiting
                    // thread.
                    autoResetEvent.Set();
                }, backEnabled, isSearchEnabled, searchCustomAction);

                dialog.Show();

                // Blocks until the callback fires. If the dialog never invokes it, the task never
                // completes.
                autoResetEvent.WaitOne();

                return result;
            });                                    
        }
    }
}
