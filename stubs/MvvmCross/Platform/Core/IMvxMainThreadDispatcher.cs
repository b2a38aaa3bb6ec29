// Stand-in for MvvmCross 5's main-thread dispatcher contract (MvvmCross.Platform.Core).
using System;

namespace MvvmCross.Platform.Core
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }

    /// <summary>Runs the action at once on the calling thread: the stand-in has one UI loop, the caller's.</summary>
    public class MvxImmediateMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            try
            {
                action();
            }
            catch (Exception) when (maskExceptions)
            {
                return false;
            }
            return true;
        }
    }
}
