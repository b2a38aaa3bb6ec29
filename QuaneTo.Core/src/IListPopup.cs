/*
 * Shows a titled list popup and returns the chosen item asynchronously; search is optional and can
 * use a custom, cancellable search function.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuaneTo.Core
{
    public interface IListPopup
    {
        Task<ListPopupItem> Show(string title, List<ListPopupItem> list, bool backEnabled = true, bool isSearchEnabled = false, Func<string, CancellationToken, List<ListPopupItem>> searchCustomAction = null);
    }
}
