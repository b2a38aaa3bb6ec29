// Stand-in for MvvmCross 5's fragments (MvvmCross.Droid.FullFragging.Fragments for Android.App fragments,
// MvvmCross.Droid.Support.V4 for AndroidX ones): a fragment whose view model is set by its host, with a
// binding context that follows it.
using System;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;

namespace MvvmCross.Droid.FullFragging.Fragments
{
    public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView, IMvxLayoutInflaterHolder
    {
    }

    public class MvxFragment : Android.App.Fragment, IMvxFragmentView
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public virtual IMvxViewModel ViewModel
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

        public override void OnDestroy()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }
    }

    public class MvxDialogFragment : Android.App.DialogFragment, IMvxFragmentView
    {
        public MvxDialogFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public virtual IMvxViewModel ViewModel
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

        public override void OnDestroy()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : AndroidX.Fragment.App.Fragment, MvvmCross.Droid.FullFragging.Fragments.IMvxFragmentView
    {
        public MvxFragment()
        {
            BindingContext = new MvxAndroidBindingContext(null, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public virtual IMvxViewModel ViewModel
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

        public override void OnDestroy()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }
    }
}
