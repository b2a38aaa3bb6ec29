// Stand-in for Mono.Android's Android.App.ProgressDialog: an alert dialog with a message and a spinner.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    [Register("android/app/ProgressDialog", DoNotGenerateAcw = true)]
    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public ProgressDialog(Context context, int theme) : base(context, theme)
        {
        }

        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public ProgressDialogStyle ProgressStyle { get; private set; }

        /// <summary>
        /// The style is only stored and nothing is laid out from it, where Android builds either a
        /// horizontal bar or a spinner by it.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
            ProgressStyle = style;
        }

        public static ProgressDialog Show(Context context, string title, string message)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }
}
