/*
 * Two commands: removal by an int argument, or by a ScannerInfo item.
 */
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
    public interface IRemove
    {
        MvxCommand<int> RemoveCommand { get; }
        MvxCommand<ScannerInfo> RemoveByItemCommand { get; }
    }
}
