/*
 * Gives each derived activity a progress indicator driven by its view model, and passes the
 * activity's create, resume and pause steps to that view model. The view model must be a
 * BaseViewModel, because every lifecycle method casts to it.
 */
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;

namespace Galnolio.MvvmCross.Core.Droid
{
    public class BaseActivity<T> : MvxFragmentActivity where T : class, global::MvvmCross.Core.ViewModels.IMvxViewModel
    {
        protected T CurrentViewModel => ViewModel as T;
        protected ProgressIndicator ProgressIndicator { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ProgressIndicator = new ProgressIndicator(this);

            // The binding is applied before the view model's OnCreate runs, so any change to
            // ProgressView.IsShown made there already reaches the indicator.
            MvxFluentBindingDescriptionSet<BaseActivity<T>, BaseViewModel> bindingSetViewController = this.CreateBindingSet<BaseActivity<T>, BaseViewModel>();
            bindingSetViewController.Bind(ProgressIndicator).For(x => x.IsVisible).To(vm => vm.ProgressView.IsShown);
            bindingSetViewController.Apply();

            (ViewModel as BaseViewModel).OnCreate();
        }

        protected override void OnResume()
        {
            base.OnResume();

            (ViewModel as BaseViewModel).OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();

            (ViewModel as BaseViewModel).OnSuspend();
        }
    }
}
