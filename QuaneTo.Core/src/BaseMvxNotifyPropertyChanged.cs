/*
 * Base class for the bindable models. It adds a ViewState that is resolved from the Mvx container
 * on first access and then cached in a static field shared by every derived instance.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    public class BaseMvxNotifyPropertyChanged : MvxNotifyPropertyChanged
    {
		[Newtonsoft.Json.JsonIgnore]
        private static ViewState state;

        [Newtonsoft.Json.JsonIgnore]
        public ViewState State
        {
            get
            {
                if (state == null)
                {
                    state = Mvx.Resolve<ViewState>();
                }
                return state;
            }
        }
    }
}
