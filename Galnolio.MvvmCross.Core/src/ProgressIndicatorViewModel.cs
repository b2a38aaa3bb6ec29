/*
 * Implements IProgressIndicator by setting IsShown, which fires OnOpen or OnClose on a change.
 */
namespace Galnolio.MvvmCross.Core
{
  public class ProgressIndicatorViewModel : BasePopupViewModel, IProgressIndicator
  {
    public void Show()
    {
      IsShown = true;
    }

    public void Hide()
    {
      IsShown = false;
    }
  }
}
