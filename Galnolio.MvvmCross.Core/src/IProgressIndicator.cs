/*
 * Contract for showing and hiding a progress indicator.
 */
namespace Galnolio.MvvmCross.Core
{
  public interface IProgressIndicator
  {
    void Show();
    void Hide();
  }
}
