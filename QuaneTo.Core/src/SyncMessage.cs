/*
 * Reports whether a sync is in progress; the flag is set at construction but stays writable.
 */
using MvvmCross.Plugins.Messenger;

namespace QuaneTo.Core;

public class SyncMessage : MvxMessage
{
    public bool IsSyncInProgress { get; set; }

    public SyncMessage(object sender, bool isSyncInProgress) : base(sender)
    {
        IsSyncInProgress = isSyncInProgress;
    }
}
