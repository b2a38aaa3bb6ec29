using Galnolio.MvvmCross.Core.Droid;
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Base of the main screen's tab fragments; MainActivity gives each its view model before it
    /// is shown.
    /// </summary>
    public class BasicFragment<T> : BaseFragment<T> where T : class, IMvxViewModel
    {
    }
}
