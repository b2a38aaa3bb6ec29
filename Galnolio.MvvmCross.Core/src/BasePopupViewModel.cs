/*
 * Tracks whether a popup is shown, raising a property change notification on every set.
 */
using System;

using MvvmCross.Core.ViewModels;

namespace Galnolio.MvvmCross.Core
{
  public class BasePopupViewModel : MvxNotifyPropertyChanged
  {
    bool isShown;

    public Action OnOpen { get; set; }
    public Action OnClose { get; set; }

    public bool IsShown
    {
      get
      {
        return isShown;
      }

      set
      {
        // Callbacks fire only on a real transition and run before the field updates, so inside
        // them IsShown still returns the old value.
        if (isShown && !value) {
          if(OnClose != null)
          {
            OnClose ();
          }
        } else if(!isShown && value) {
          if(OnOpen != null)
          {
            OnOpen ();
          }
        }

        isShown = value;
        RaisePropertyChanged(() => IsShown);
      }
    }
  }
}
