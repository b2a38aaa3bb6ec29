using System;
using System.Timers;

namespace Galnolio.MvvmCross.Core.Droid
{
    /// <summary>
    /// Wraps System.Timers.Timer. Elapsed fires on a thread-pool thread, so OnTick runs off the UI
    /// thread.
    /// </summary>
    public class DroidTimer : Timer, ITimer
    {
        public DroidTimer() : base()
        {
            Elapsed += OnTimerTick;
        }

        /// <summary>
        /// This property hides the base Interval while passing through to it, and is given in
        /// milliseconds.
        /// </summary>
        public double Interval
        {
            get
            {
                return base.Interval;
            }
            set
            {
                base.Interval = value;
            }
        }

        public Action OnTick { get; set; }

        /// <summary>
        /// This hides Timer.Dispose and passes through to it, so a call through this type or ITimer
        /// releases the underlying timer.
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
        }

        void OnTimerTick(Object sender, object e)
        {
            if (OnTick != null)
            {
                OnTick();
            }
        }

        void ITimer.Start()
        {
            base.Start();
        }

        void ITimer.Stop()
        {
            base.Stop();
        }
    }
}
