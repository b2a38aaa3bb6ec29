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
            Thread.Sleep(200);
            timer.Stop();
            var atStop = Volatile.Read(ref ticks);
            Thread.Sleep(100);

            Assert.True(atStop >= 2, "ticks while started: " + atStop);
            Assert.InRange(Volatile.Read(ref ticks), atStop, atStop + 1);
        }
    }
}
