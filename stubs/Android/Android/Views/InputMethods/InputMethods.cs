// Stand-in for Mono.Android's soft keyboard service (Android.Views.InputMethods): the stand-in device
// has no on-screen keyboard (the host types), so showing and hiding it only records the request.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    [Flags]
    public enum ShowSoftInputFlags
    {
        None = 0,
        Implicit = 1,
        Forced = 2,
    }

    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
    }

    [Register("android/view/inputmethod/InputMethodManager", DoNotGenerateAcw = true)]
    public sealed partial class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        public bool IsAcceptingText { get; private set; }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            // Only records the request: the token and flags are ignored and it always returns
            // true, while Android's IsAcceptingText follows the focused editor, not these calls.
            IsAcceptingText = false;
            return true;
        }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsAcceptingText = true;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            IsAcceptingText = !IsAcceptingText;
        }
    }
}
