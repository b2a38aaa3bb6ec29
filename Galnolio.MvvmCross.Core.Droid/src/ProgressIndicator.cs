/*
 * Shows and hides a single progress dialog shared across the app. The dialog and the activity that
 * owns it sit in static fields shared by every ProgressIndicator instance, so any instance's
 * IsVisible reads and changes the same dialog. Each instance only supplies the context used when
 * it creates one.
 */
using Android.App;
using Android.Content;
using Android.Views;

namespace Galnolio.MvvmCross.Core.Droid
{
    public class ProgressIndicator
    {
        Context context;

        static Dialog progressDialog;

        static Activity progressOwner;

        public bool IsVisible
        {
            get {
                // If the owning activity is finishing or destroyed, the stale dialog is dropped
                // without Dismiss, so IsVisible reads false and a later show builds a new one.
                if (progressOwner != null && (progressOwner.IsFinishing || progressOwner.IsDestroyed))
                {
                    progressDialog = null;
                    progressOwner = null;
                }
                return progressDialog != null;
            }
            set
            {
                // Comparing with the getter first turns repeated sets of the same value into
                // no-ops and runs the stale-owner reset before deciding.
                if(value != IsVisible)
                {
                    if (value)
                    {
                        progressDialog = new Dialog(context, Resource.Style.TransparentProgressDialog);
                        progressDialog.Window.RequestFeature(WindowFeatures.NoTitle);
                        progressDialog.SetCancelable(false);
                        progressDialog.SetContentView(Resource.Layout.view_progress_dialog);
                        progressOwner = context as Activity;
                        progressDialog.Show();
                    }
                    else
                    {
                        progressDialog.Dismiss();
                        progressDialog= null;
                        progressOwner = null;
                    }
                }
            }
        }

        public ProgressIndicator(Context context)
        {
            this.context = context;
        }
    }
}
