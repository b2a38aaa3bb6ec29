// Stand-in for Mono.Android's Android.Widget.Toast: a shown toast is printed for the person at the host
// and kept on AndroidSystem's toast list.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    [Register("android/widget/Toast", DoNotGenerateAcw = true)]
    public partial class Toast : Java.Lang.Object
    {
        Toast(Context context, string text, ToastLength duration)
        {
            Context = context;
            Text = text;
            Duration = duration;
        }

        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(context, text, duration);
        }

        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration)
        {
            return new Toast(context, text?.ToString(), duration);
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context, context.Resources.GetString(resId), duration);
        }

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
            // The offsets are dropped in this stub. Android keeps them to place the toast.
            Gravity = gravity;
        }

        public void SetText(string text)
        {
            Text = text;
        }

        public void Show()
        {
            AndroidSystem.Toast(Text);
        }

        /// <summary>
        /// Cancel does nothing in this stub. Android hides the toast.
        /// </summary>
        public void Cancel()
        {
        }
    }
}
