/*
 * Full-screen, non-cancelable dialog that presents a titled list of ListPopupItem entries and
 * reports the user's choice through a callback. A search field and a back button are optional.
 * Show builds the view on the UI thread and wires the item click, back button and text change
 * handlers. Each text change starts a debounced search on a background task: earlier searches are
 * cancelled, and after a delay the list is either fetched from a custom search function or
 * filtered locally, then handed to the adapter. Picking an item or pressing back calls the accept
 * action and then dismisses the dialog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Android.Text;
using Android.Widget;
using MvvmCross.Platform;
using QuaneTo.Core;
using QuaneTo.Droid.Utils;
using QuaneTo.Core.Utils;
using QuaneTo.DataAccess;

namespace QuaneTo.Droid
{
    public class ListPopupViewDialog : Java.Lang.Object
    {
        /// <summary>
        /// Debounce interval in milliseconds between a keystroke and the search it starts.
        /// </summary>
        private const int SEARCH_DELAY = 500;

        private Dialog dialog;

        private Activity activity;

        private Context context;

        private Android.Views.View inflaterView;

        private Action<ListPopupItem> acceptAction;

        private string title;

        private System.Collections.Generic.List<ListPopupItem> list;

        private bool backEnabled;

        private bool isSearchEnabled;

        private ListPopupDialogAdapter listAdapter;

        /// <summary>
        /// Optional search function that replaces local filtering when set. It is called off the UI
        /// thread and receives the current cancellation token.
        /// </summary>
        private Func<string, CancellationToken, System.Collections.Generic.List<ListPopupItem>> searchCustomAction;

        /// <summary>
        /// Guards replacement of cts, because text changes can start OnSearch on different pool
        /// threads.
        /// </summary>
        private readonly object lockSearchObject = new object();

        /// <summary>
        /// Cancellation source of the most recent search; each new search cancels and disposes the
        /// previous one.
        /// </summary>
        private CancellationTokenSource cts;

        private RelativeLayout progressView;
        public RelativeLayout ProgressView
        {
            get
            {
                // Looked up lazily from inflaterView, so it is only usable after Show has inflated
                // the layout.
                return progressView ?? (progressView = inflaterView.FindViewById<RelativeLayout>(Resource.Id.progress_layout));
            }
        }

        private SearchEditText searchText;
        public SearchEditText SearchEdit
        {
            get
            {
                // Like ProgressView, this is resolved from inflaterView on first use and needs
                // Show to have run first.
                return searchText ?? (searchText = inflaterView.FindViewById<SearchEditText>(Resource.Id.search_edittext));
            }
        }

        /// <summary>
        /// Only stores the arguments; nothing is inflated until Show is called. The activity serves
        /// both as the context and for UI-thread dispatch.
        /// </summary>
        public ListPopupViewDialog(Activity activity, string title, System.Collections.Generic.List<ListPopupItem> list, Action<ListPopupItem> acceptAction, bool backEnabled = true, bool isSearchEnabled = false, Func<string, CancellationToken, System.Collections.Generic.List<ListPopupItem>> searchCustomAction = null)
        {
            this.activity = activity;
            this.context = activity;
            this.title = title;
            this.list = list;
            this.acceptAction = acceptAction;
            this.backEnabled = backEnabled;
            this.isSearchEnabled = isSearchEnabled;
            this.searchCustomAction = searchCustomAction;
        }

        public void Show()
        {
            // All view creation is posted to the UI thread, so Show may be called from any thread.
            activity.RunOnUiThread(() =>
            {
                try
                {
                    var inflater = Android.Views.LayoutInflater.From(context);

                    inflaterView = inflater.Inflate(Resource.Layout.custom_popup_layout, null);

                    var translatePlogin = Mvx.Resolve<Galnolio.MvvmCross.TranslatePlugin.ITranslatePlugin>();

                    var viewState = Mvx.Resolve<ViewState>();

                    inflaterView.FindViewById<RelativeLayout>(Resource.Id.topbar_layout).SetBackgroundColor(viewState.Branding.TopbarColor.GetColor());

                    if (isSearchEnabled)
                    {
                        inflaterView.FindViewById<RelativeLayout>(Resource.Id.search_layout).Visibility = Android.Views.ViewStates.Visible;
                        // The handler is attached only when search is enabled, so without it
                        // typing never triggers OnSearch.
                        SearchEdit.TextChanged += SearchText_TextChanged;
                    }

                    var listView = inflaterView.FindViewById<ListView>(Resource.Id.popup_listview);
                    // The adapter starts with the full list. Searches replace the adapter's list,
                    // but this field keeps the original for later filtering and for restoring.
                    listAdapter = new ListPopupDialogAdapter(activity, list);
                    listView.Adapter = listAdapter;
                    listView.ItemClick += ListView_ItemClick;

                    var titleString = inflaterView.FindViewById<TextView>(Resource.Id.title_textview);
                    titleString.Text = title;

                    var backButton = inflaterView.FindViewById<ImageButton>(Resource.Id.popup_back_button);
                    if (backEnabled)
                    {
                        backButton.Visibility = Android.Views.ViewStates.Visible;
                        backButton.Click += BackButton_Click;
                    }
                    else
                    {
                        backButton.Visibility = Android.Views.ViewStates.Gone;
                    }

                    dialog = new Dialog(context, Android.Resource.Style.ThemeLightNoTitleBarFullscreen);
                    // Neither the back key nor a touch outside closes the dialog; it closes only
                    // through Hide, after an item click or the back button.
                    dialog.SetCancelable(false);
                    dialog.SetContentView(inflaterView);
                    dialog.Show();
                }
                catch (Exception ex)
                {
                    // Failures are written to both loggers and are not rethrown, so a failed Show
                    // leaves no dialog.
                    Galnolio.MvvmCross.Logger.Logger.Instance.Error("List popup dialog error.\n\n" + ex.ToString());
                    Core.Utils.Logger.Instance.SendLog("List popup dialog error.\n\n" + ex.ToString(), ex.StackTrace, LogType.Error);
                }
            });
        }

        /// <summary>
        /// This method is async void, so exceptions must be caught inside it; no caller can observe
        /// them.
        /// </summary>
        private async void OnSearch(string searchText)
        {
            try
            {
                lock (lockSearchObject)
                {
                    // Cancelling the previous source stops its pending continuation, so only the
                    // latest keystroke's search updates the adapter.
                    cts?.Cancel();
                    cts?.Dispose();
                    cts = new CancellationTokenSource();
                }

                // The continuation runs only if its token is not cancelled when the delay ends.
                // For two keystrokes 200 ms apart, the first search is skipped and only the second
                // runs, 500 ms after the last keystroke.
                await Task.Delay(SEARCH_DELAY).ContinueWith(t =>
                {
                    if (searchCustomAction != null)
                    {
						ShowProgress();
                        var customList = searchCustomAction(searchText, cts.Token);
						HideProgress();
                        listAdapter.UpdateList(customList);
                    }
                    else if (!string.IsNullOrEmpty(searchText))
                    {
                        // Local search is a case-insensitive substring match on the title or, if
                        // present, the subtitle. For example, "pump" matches an item titled "Main
                        // Pump".
                        var searchingList = list.Where(x => x.Title.Contains(searchText, StringComparison.OrdinalIgnoreCase) || (!string.IsNullOrEmpty(x.Subtitle) && x.Subtitle.Contains(searchText, StringComparison.OrdinalIgnoreCase))).ToList();
                        listAdapter.UpdateList(searchingList);
                    }
                    else
                    {
                        // Empty text restores the full original list.
                        listAdapter.UpdateList(list);
                    }
                }, cts.Token);
            }
            catch (Exception ex)
            {
                // A skipped search arrives here as a TaskCanceledException when the await observes
                // the cancelled continuation. That case leaves the progress view alone, while
                // other failures hide it in case the custom search threw after ShowProgress.
                if (!(ex is TaskCanceledException) && !(ex.InnerException is TaskCanceledException))
                {
                    HideProgress();
                }
                Console.WriteLine(ex.Message);
            }

        }

        private void ShowProgress()
        {
            activity.RunOnUiThread(() =>
            {
                ProgressView.Visibility = Android.Views.ViewStates.Visible;
            });
        }

        private void HideProgress()
        {
            activity.RunOnUiThread(() =>
            {
                ProgressView.Visibility = Android.Views.ViewStates.Gone;
            });
        }

        private void SearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = (sender as SearchEditText)?.Text;
            // The text is read on the event's thread before the search moves to a pool thread, so
            // typing is never blocked by the search.
            Task.Run(() =>
            {
                OnSearch(searchText);
            });
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position is resolved against the adapter's current list, so after filtering the
            // clicked item comes from the filtered list. ElementAtOrDefault yields null for an
            // out-of-range position.
            acceptAction(listAdapter.List.ElementAtOrDefault(e.Position));
            Hide();
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            // Null tells the caller that no item was chosen.
            acceptAction(null);
            Hide();
        }

        private void Hide()
        {
            if (dialog != null)
            {
                // The keyboard is hidden before dismissing so it does not stay open over the
                // activity.
                ActivityHelper.HideSoftKeyboard(activity, SearchEdit.WindowToken);

                dialog.Dismiss();
            }
        }

    }
}
