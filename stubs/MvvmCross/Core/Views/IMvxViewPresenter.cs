// Stand-in for MvvmCross 5's view contracts (MvvmCross.Core.Views): a view bound to a view model, and the
// presenter that shows the view for a navigation request.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);

        void ChangePresentation(MvxPresentationHint hint);
    }
}
