/*
 * Checks that DroidTimer calls OnTick again and again while started and stops calling it after
 * Stop.
 */
using System.Threading;
using Galnolio.MvvmCross.Core.Droid;
using Xunit;

namespace Galnolio.Droid.Tests
{
    public class DroidTimerTests
    {
        [Fact]
        public void TicksEveryIntervalBetweenStartAndStop()
        {
            Galnolio.MvvmCross.Core.ITimer timer = new DroidTimer();
            var ticks = 0;
            timer.Interval = 20;
            timer.OnTick = () => Interlocked.Increment(ref ticks);

            timer.Start();
            // Waits up to ten seconds for two ticks at a 20 ms interval. The counter is changed
            // from another thread, so it goes through Interlocked and Volatile.
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ticks) >= 2, 10000), "no ticks while started");
            timer.Stop();
            // Ticks already queued to the thread pool may still arrive; after that, none.
            Thread.Sleep(300);
            var afterStop = Volatile.Read(ref ticks);
            Thread.Sleep(300);

            Assert.Equal(afterStop, Volatile.Read(ref ticks));
        }
    }
}
