/*
 * Carries a presentation-change request: the view model type to close, an optional type to go back
 * to, a modal-style flag and optional tab indices packed into a TabsObject. BaseViewModel's Close
 * overloads build it and pass it to ChangePresentation.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace Galnolio.MvvmCross.Core
{
  public class BackToViewModelHint : MvxPresentationHint
  {
    public Type ToViewModel { get; private set; }
    public Type ViewModelToClose { get; private set; }
    public bool LikeModal { get; private set; }

    public TabsObject TabsObject { get; set; }

    public BackToViewModelHint(Type viewmodelToClose, bool likeModal = false)
    {
      ViewModelToClose = viewmodelToClose;
      LikeModal = likeModal;
    }

    public BackToViewModelHint(Type viewmodelToClose, Type toViewModel, bool likeModal = false)
      : this(viewmodelToClose)
    {
      ToViewModel = toViewModel;
      LikeModal = likeModal;
    }

    public BackToViewModelHint(Type viewmodelToClose, params int[] tabsIndex)
      : this(viewmodelToClose)
    {
      TabsObject = new TabsObject(tabsIndex);
    }

    /// <summary>
    /// Chains to the two-type constructor without likeModal, so LikeModal stays false here.
    /// </summary>
    public BackToViewModelHint(Type viewmodelToClose, Type toViewModel, params int[] tabsIndex)
      : this(viewmodelToClose, toViewModel)
    {
      TabsObject = new TabsObject(tabsIndex);
    }
  }
}
