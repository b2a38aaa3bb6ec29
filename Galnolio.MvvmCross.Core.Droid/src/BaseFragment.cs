/*
 * Does the same job as the activity base, but for fragments. Once the host activity exists, it
 * builds a progress indicator on that activity and binds its visibility to the view model's
 * ProgressView.IsShown. It also passes create, resume and pause to the view model as OnCreate,
 * OnResume and OnSuspend.
 */
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.FullFragging.Fragments;

namespace Galnolio.MvvmCross.Core.Droid
{
    public class BaseFragment<T> : MvxFragment where T : class, global::MvvmCross.Core.ViewModels.IMvxViewModel
    {
        protected T CurrentViewModel => ViewModel as T;
        protected ProgressIndicator ProgressIndicator { get; set; }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The indicator is built on the host activity, which a fragment has by
            // OnActivityCreated, so it is created here and not earlier in the fragment lifecycle.
            ProgressIndicator = new ProgressIndicator(Activity);

            MvxFluentBindingDescriptionSet<BaseFragment<T>, BaseViewModel> bindingSetViewController = this.CreateBindingSet<BaseFragment<T>, BaseViewModel>();
            bindingSetViewController.Bind(ProgressIndicator).For(x => x.IsVisible).To(vm => vm.ProgressView.IsShown);
            bindingSetViewController.Apply();

            (ViewModel as BaseViewModel).OnCreate();
        }

        public override void OnResume()
        {
            base.OnResume();

            (ViewModel as BaseViewModel).OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();

            (ViewModel as BaseViewModel).OnSuspend();
        }
    }
}
