// Stand-in for MvvmCross 5's view-model bases (MvvmCross.Core.ViewModels): navigation goes through the
// registered IMvxViewDispatcher, which hands the request to the platform's presenter.
using System;
using MvvmCross.Core.Platform;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected IMvxViewDispatcher ViewDispatcher
        {
            get { return Mvx.Resolve<IMvxViewDispatcher>(); }
        }

        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null,
            MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterValuesObject, presentationBundle, requestedBy);
        }

        protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null, IMvxBundle presentationBundle = null,
            MvxRequestedBy requestedBy = null)
        {
            var parameterBundle = new MvxBundle(parameterValuesObject.ToSimplePropertyDictionary());
            var request = new MvxViewModelRequest(viewModelType, parameterBundle, presentationBundle, requestedBy);
            return ViewDispatcher.ShowViewModel(request);
        }

        protected bool ChangePresentation(MvxPresentationHint hint)
        {
            return ViewDispatcher.ChangePresentation(hint);
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return ChangePresentation(new MvxClosePresentationHint(viewModel));
        }
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public MvxViewModelRequest Request { get; set; }

        public virtual void Start()
        {
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton<IMvxAppStart>(appStart);
        }
    }

    public class MvxNavigatingAppStart : MvxNavigatingObject
    {
        public bool Show(Type viewModelType, object parameterValuesObject = null)
        {
            return ShowViewModel(viewModelType, parameterValuesObject);
        }
    }

    public class MvxAppStart<TViewModel> : MvxNavigatingAppStart, IMvxAppStart where TViewModel : IMvxViewModel
    {
        public virtual void Start(object hint = null)
        {
            // The hint is passed on as the view model's parameter values here, whereas MvvmCross's
            // MvxAppStart ignores a non-null hint and only traces that it did so.
            Show(typeof(TViewModel), hint);
        }
    }
}
