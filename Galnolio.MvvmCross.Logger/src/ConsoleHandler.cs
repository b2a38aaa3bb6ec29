/*
 * Reports every send as finished at once by calling whenFinish when one is given, and it never
 * calls whenError.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;

    public class ConsoleHandler : ILogHandler
    {
        public void Send(string message, Action whenFinish, Action<Exception> whenError)
        {
            if (whenFinish != null)
                whenFinish();
        }
        
        public void Dispose()
        {
        }
    }
}
