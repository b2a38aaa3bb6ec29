/*
 * Shows the media gallery screen. It inflates its layout, sets the page title to the view model's
 * translated "EditPhotoTitle" text, and hides the full-screen toggle button. OnStart and OnStop
 * only call the base class.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Square.Picasso;
using MvvmCross.Platform;
using Android.Graphics;
using MvvmCross.Droid.Support.V4;
using SupportToolbar = Android.Support.V7.Widget.Toolbar;
using SupportFragment = Android.Support.V4.App.Fragment;
using SupportFragmentManager = Android.Support.V4.App.FragmentManager;
using Android.Support.V4.App;
using QuaneTo.Core.ViewModels;

namespace QuaneTo.Droid.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class MediaGalleryActivity : BasicActivity<MediaGalleryViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.MediaGalleryActivity);

            // Must run after SetContentView. Otherwise FindViewById returns null and setting Text
            // throws.
            FindViewById<TextView>(Resource.Id.txtPageTitle).Text = this.CurrentViewModel.Translate.GetText("EditPhotoTitle");
            // Invisible hides the button but keeps its space in the layout, unlike Gone.
            FindViewById<ImageButton>(Resource.Id.btnToggleFullScreen).Visibility = Android.Views.ViewStates.Invisible;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
    }
}
