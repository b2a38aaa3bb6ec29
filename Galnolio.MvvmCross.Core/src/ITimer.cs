/*
 * Contract for a startable, stoppable, disposable timer with an interval and a tick callback.
 */
using System;
    
namespace Galnolio.MvvmCross.Core
{
  public interface ITimer
  {
    double Interval { get; set; }
    Action OnTick { get; set; }
    void Start();
    void Stop();
    void Dispose();
  }
}
