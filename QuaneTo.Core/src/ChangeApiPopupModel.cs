using System.Collections.Generic;
using System.Linq;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
    /// <summary>
    /// Hidden environment picker of the login screen. Choosing an environment stores it in the
    /// settings, where every repository built afterwards reads it, and hands it to the logger.
    /// </summary>
    public class ChangeApiPopupModel : BasePopupViewModel
    {
        private Api selectedApi;

        public IEnumerable<Api> ApiList => Constants.ApiList.Values;

        public Api SelectedApi
        {
            get => selectedApi;
            set
            {
                selectedApi = value;
                RaisePropertyChanged(() => SelectedApi);
            }
        }

        private MvxCommand selectionCommand;
        public MvxCommand SelectionCommand => selectionCommand ?? (selectionCommand = new MvxCommand(OnSelection));

        public ChangeApiPopupModel()
        {
            ChangeSelectedApi(Mvx.Resolve<IUserRepository>().GetSelectedApi());
        }

        public void ChangeSelectedApi(ApiType type)
        {
            SelectedApi = Constants.ApiList[type];
        }

        private void OnSelection()
        {
            Mvx.Resolve<IUserRepository>().ChangeApi(SelectedApi.Type);
            Utils.Logger.Instance.UpdateEnvironment();
            IsShown = false;
        }
    }
}
