// Stand-in for MvvmCross 5's activities (MvvmCross.Droid.Views.MvxActivity and
// MvvmCross.Droid.Support.V4.MvxFragmentActivity): on create MvvmCross is set up and the view model is
// loaded for the intent; every lifecycle step is reported to the lifetime monitor.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;

namespace MvvmCross.Droid.Views
{
    public class MvxActivity : Activity, IMvxAndroidView
    {
        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet()
        {
        }

        /// <summary>The layout is inflated through the binding context, as MvvmCross does.</summary>
        public override void SetContentView(int layoutResID)
        {
            var view = this.BindingInflate(layoutResID, null);
            SetContentView(view);
        }

        protected override void OnCreate(Bundle bundle)
        {
            this.OnViewCreate(bundle);
            base.OnCreate(bundle);
            MvxActivityViewExtensions.Lifetime?.OnCreate(this);
        }

        /// <summary>
        /// These lifecycle overrides only report to the lifetime monitor. MvvmCross 5 also calls
        /// the view model's ViewAppearing, ViewAppeared, ViewDisappearing and ViewDisappeared from
        /// these steps; this stub never does.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            MvxActivityViewExtensions.Lifetime?.OnStart(this);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            MvxActivityViewExtensions.Lifetime?.OnRestart(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxActivityViewExtensions.Lifetime?.OnResume(this);
        }

        protected override void OnPause()
        {
            MvxActivityViewExtensions.Lifetime?.OnPause(this);
            base.OnPause();
        }

        protected override void OnStop()
        {
            MvxActivityViewExtensions.Lifetime?.OnStop(this);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            MvxActivityViewExtensions.Lifetime?.OnDestroy(this);
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            MvxActivityViewExtensions.Lifetime?.OnViewNewIntent(this);
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragmentActivity : FragmentActivity, IMvxAndroidView
    {
        protected MvxFragmentActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet()
        {
        }

        /// <summary>The layout is inflated through the binding context, as MvvmCross does.</summary>
        public override void SetContentView(int layoutResID)
        {
            var view = this.BindingInflate(layoutResID, null);
            SetContentView(view);
        }

        protected override void OnCreate(Bundle bundle)
        {
            this.OnViewCreate(bundle);
            base.OnCreate(bundle);
            MvxActivityViewExtensions.Lifetime?.OnCreate(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            MvxActivityViewExtensions.Lifetime?.OnStart(this);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            MvxActivityViewExtensions.Lifetime?.OnRestart(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxActivityViewExtensions.Lifetime?.OnResume(this);
        }

        protected override void OnPause()
        {
            MvxActivityViewExtensions.Lifetime?.OnPause(this);
            base.OnPause();
        }

        protected override void OnStop()
        {
            MvxActivityViewExtensions.Lifetime?.OnStop(this);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            MvxActivityViewExtensions.Lifetime?.OnDestroy(this);
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            MvxActivityViewExtensions.Lifetime?.OnViewNewIntent(this);
        }
    }
}
