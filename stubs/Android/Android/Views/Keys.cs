// Stand-in for Mono.Android's key events (Android.Views.KeyEvent, Keycode) and focus directions.
using System;
using Android.Runtime;

namespace Android.Views
{
    public enum Keycode
    {
        Unknown = 0,
        Back = 4,
        Enter = 66,
        Del = 67,
        Search = 84,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    [Register("android/view/KeyEvent", DoNotGenerateAcw = true)]
    public partial class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }
}
