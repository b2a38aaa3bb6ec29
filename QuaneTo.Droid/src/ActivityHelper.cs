/*
 * Shows or hides the on-screen keyboard for an activity through the InputMethodManager system
 * service.
 */
using Android.App;
using Android.Content;

using Android.Graphics;
using Android.Net;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;

using IOPath = System.IO.Path;

namespace QuaneTo.Droid
{
    public class ActivityHelper
    {
        public static void HideSoftKeyboard(Activity activity, Android.OS.IBinder windowToken = null)
        {
            InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            // An explicit window token takes priority; otherwise the focused view's token is used,
            // which is null when nothing has focus.
            imm.HideSoftInputFromWindow(windowToken ?? activity?.CurrentFocus?.WindowToken, 0);
        }

        public static void ShowSoftKeyboard(Activity activity)
        {
            var imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(activity?.CurrentFocus, ShowFlags.Forced);
            // The forced toggle follows ShowSoftInput, which acts only on the focused view and can
            // be given null.
            imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }
    }
}
