using System;
using Android.Content;

namespace QuaneTo.Droid
{
    /// <summary>
    /// The login and main screens' progress popup: a spinner with the text of the view model's
    /// progress model, which InformationChanged updates while it shows.
    /// </summary>
    public class ProgressDialog : Android.App.ProgressDialog
    {
        public Action<string> InformationChanged { get; }

        public ProgressDialog(Context context) : base(context)
        {
            InformationChanged = SetMessage;
        }

        public void Show(string information, string title)
        {
            SetTitle(title);
            SetMessage(information);
            Show();
        }
    }
}
