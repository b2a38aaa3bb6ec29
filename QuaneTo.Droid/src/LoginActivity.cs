/*
 * Drives the login screen and relays the sign-in redirect: because the activity is single-top and
 * filters the callback URL, the redirect arrives in OnNewIntent and its data string goes to
 * ActivityMediator. View-model events are mirrored into the UI. Progress changes drive a dialog,
 * subscribed from OnCreate to OnDestroy. API-list requests and the biometric flag are subscribed
 * only from OnStart to OnStop. Four quick taps on the logo open an environment popup through the
 * view model.
 */
using System;
using System.Linq;
using System.Timers;
using Android.App;
using Galnolio.MvvmCross.Core.Droid;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using QuaneTo.Core;
using MvvmCross.Droid.FullFragging.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platform;
using Auth0.OidcClient;
using MvvmCross.Platform.Platform;
using QuaneTo.Core.Interfaces;
using Android.Text;
using Android.Views.InputMethods;

namespace QuaneTo.Droid
{
    [Activity(Theme = "@style/Theme.Login",LaunchMode=LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme="com.example.hmsapp",
        DataHost = "tenant.auth0.example",
        DataPathPrefix = "/android/com.example.hmsapp/callback")]
    public class LoginActivity : BasicActivity<LoginViewModel>
    {
        // Counts logo releases in the current tap sequence; it is reset after four taps or when
        // the delayed reset runs.
        private int tapCounter;
        private ProgressDialog progress;
        // Posts and cancels the delayed tap-sequence reset on the thread that created the
        // activity.
        private Handler touchHandler = new Handler();
        private ImageView _mainLogoImage;
        private LinearLayout _fingerprintLoginLayout;
        private LinearLayout _loginLayout;

        // Looks the view up once on first access and caches it, so later reads skip FindViewById;
        // it is only valid after SetContentView has run.
        public ImageView MainLogoImage
        {
            get
            {
                if (_mainLogoImage == null)
                {
                    _mainLogoImage = FindViewById<ImageView>(Resource.Id.logo_image);
                }
                return _mainLogoImage;
            }
        }

        public LinearLayout FingerprintLoginLayout
        {
            get
            {
                if (_fingerprintLoginLayout == null)
                {
                    _fingerprintLoginLayout = FindViewById<LinearLayout>(Resource.Id.fingerprint_layout);
                }
                return _fingerprintLoginLayout;
            }
        }

        public LinearLayout LoginLayout
        {
            get
            {
                if (_loginLayout == null)
                {
                    _loginLayout = FindViewById<LinearLayout>(Resource.Id.login_layout);
                }
                return _loginLayout;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.v_login);
            progress = new ProgressDialog(this);
            MainLogoImage.Touch += MainLogoImage_Touch;
            // Subscribed here and removed in OnDestroy, so the dialog keeps following progress
            // while the activity is stopped.
            CurrentViewModel.ProgressModel.PropertyChanged += ProgressModel_PropertyChanged;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // The redirect carries the sign-in result in its URL, so the whole data string is
            // handed on rather than parsed here.
            ActivityMediator.Instance.Send(intent.DataString);
        }

        protected override void OnDestroy()
        {
            CurrentViewModel.ProgressModel.PropertyChanged -= ProgressModel_PropertyChanged;
            base.OnDestroy();
        }

        protected override void OnStart()
        {
            // Re-syncs the shown flag with the loading state before the view appears; changing it
            // raises ProgressModel_PropertyChanged, which shows or hides the dialog.
            if (CurrentViewModel.IsDataLoading && !CurrentViewModel.ProgressModel.IsShown)
            {
                CurrentViewModel.ProgressModel.IsShown = true;
            }
            else if (!CurrentViewModel.IsDataLoading && CurrentViewModel.ProgressModel.IsShown)
            {
                CurrentViewModel.ProgressModel.IsShown = false;
            }

            base.OnStart();
            // These handlers touch views, so they are attached only while the activity is visible
            // and detached in OnStop.
            CurrentViewModel.ChangeApiModel.PropertyChanged += ChangeApiModel_PropertyChanged;
            CurrentViewModel.PropertyChanged += CurrentViewModel_PropertyChanged;
        }

        void CurrentViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only one of the two layouts is visible at a time: fingerprint when IsBiometric is
            // true, the regular login layout otherwise.
            if(e.PropertyName == nameof(LoginViewModel.IsBiometric))
            {
                if(CurrentViewModel.IsBiometric)
                {
                    FingerprintLoginLayout.Visibility = ViewStates.Visible;
                    LoginLayout.Visibility = ViewStates.Gone;
                }
                else
                {
                    FingerprintLoginLayout.Visibility = ViewStates.Gone;
                    LoginLayout.Visibility = ViewStates.Visible;
                }

            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            CurrentViewModel.ChangeApiModel.PropertyChanged -= ChangeApiModel_PropertyChanged;
            CurrentViewModel.PropertyChanged -= CurrentViewModel_PropertyChanged;
        }

        void ProgressModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Updates are ignored when no dialog exists yet; Information changes while shown are
            // passed to the dialog's InformationChanged callback, if one is set.
            if (e.PropertyName.Equals(nameof(CurrentViewModel.ProgressModel.IsShown)) && progress != null)
            {
                if (CurrentViewModel.ProgressModel.IsShown)
                {
                    progress.Show(CurrentViewModel.ProgressModel.Information, null);
                }
                else
                {
                    progress.Hide();
                }
            }
            else if (e.PropertyName.Equals(nameof(CurrentViewModel.ProgressModel.Information)) && progress != null)
            {
                progress.InformationChanged?.Invoke(CurrentViewModel.ProgressModel.Information);
            }
        }

        private void ChangeApiModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only when IsShown becomes true; a change back to false opens nothing.
            if (e.PropertyName.Equals(nameof(CurrentViewModel.ChangeApiModel.IsShown)) && CurrentViewModel.ChangeApiModel.IsShown)
            {
                var builder = new AlertDialog.Builder(this);
                // The items are built from ApiList in its own order, so the clicked index maps
                // straight back to the same element in ApiSelected.
                var apiList = CurrentViewModel.ChangeApiModel.ApiList.Select(s => s.ToString()).ToArray();
                builder.SetItems(apiList, ApiSelected);
                builder.Show();
            }
        }

        void ApiSelected(object sender, DialogClickEventArgs e)
        {
            // e.Which is the position in the item array shown by the dialog, e.g. the third item
            // gives ApiList.ElementAt(2).
            CurrentViewModel.ChangeApiModel.SelectedApi  = CurrentViewModel.ChangeApiModel.ApiList.ElementAt(e.Which);
            CurrentViewModel.ChangeApiModel.SelectionCommand.Execute();
        }

        private void MainLogoImage_Touch(object sender, View.TouchEventArgs touchEventArgs)
        {
            // Masking with 255 keeps only the action code, so releases are counted no matter which
            // pointer index the event carries.
            if (((int)touchEventArgs.Event.Action & 255) == (int)MotionEventActions.Up)
            {
                if (tapCounter == 0)
                {
                    // The first release starts a 2000 ms window; taps at 0, 0.4, 0.9 and 1.5 s
                    // reach four before it ends and open the popup.
                    touchHandler.PostDelayed(ShowEnvironmentPopup, 2000);
                }
                tapCounter++;
                if (tapCounter.Equals(4))
                {
                    tapCounter = 0;
                    touchHandler.RemoveCallbacks(ShowEnvironmentPopup);
                    CurrentViewModel.ShowEnvironmentPopup();
                }
            }
        }

        // Runs when the 2000 ms window ends before four taps, clearing the count so the next tap
        // starts a new sequence.
        private void ShowEnvironmentPopup()
        {
            tapCounter = 0;
            touchHandler.RemoveCallbacks(CurrentViewModel.ShowEnvironmentPopup);
        }
    }
}
