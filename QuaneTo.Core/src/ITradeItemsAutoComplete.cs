/*
 * Trade item autocomplete state: an on/off flag, the list of TradeItemResponse suggestions, and a
 * command run with the selected object.
 */
using QuaneTo.DataAccess;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace QuaneTo.Core
{
    public interface ITradeItemsAutoComplete
    {
        bool IsTradeItemAutoComplete { get; }
        List<TradeItemResponse> TradeItemsAutoComplete { get; }
        MvxCommand<object> TradeItemSelectionCommand { get; }
    }
}
