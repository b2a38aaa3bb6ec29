/*
 * Provides a generic MvvmCross dialog fragment base that exposes the view model typed as T and
 * ties it to the fragment's lifecycle. Once the activity exists it creates a progress indicator,
 * binds its visibility to the view model's ProgressView.IsShown, then forwards create, resume and
 * pause to the view model as OnCreate, OnResume and OnSuspend.
 */
using Android.OS;
using Android.Text;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;

namespace Galnolio.MvvmCross.Core.Droid
{
    public class BaseDialogFragment<T> : MvxDialogFragment where T : class, IMvxViewModel
    {
        /// <summary>
        /// Null when the bound view model is not a T, because it uses as rather than a cast.
        /// </summary>
        protected T CurrentViewModel { get { return ViewModel as T; } }
        protected ProgressIndicator ProgressIndicator { get; set; }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ProgressIndicator = new ProgressIndicator(Activity);
            var bindingSet = this.CreateBindingSet<BaseDialogFragment<T>, BaseViewModel>();
            bindingSet.Bind(this.ProgressIndicator).For(x => x.IsVisible).To(vm => vm.ProgressView.IsShown);
            bindingSet.Apply();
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
