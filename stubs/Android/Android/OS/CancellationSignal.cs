// Stand-in for Mono.Android's Android.OS.CancellationSignal: cancels an operation in progress (e.g.
// listening to the fingerprint sensor) and tells the operation so.
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/CancellationSignal", DoNotGenerateAcw = true)]
    public sealed partial class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public event EventHandler CancelEvent;

        public void Cancel()
        {
            if (IsCanceled)
            {
                return;
            }
            IsCanceled = true;
            CancelEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
