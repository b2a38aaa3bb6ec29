/*
 * Holds one global logger session. Starting a session disposes any previous one, then builds a
 * DefaultLogger and sets its formatter and handler.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;

    public static class Logger
    {
        public static ILogger Instance { get; private set; }
        
        public static void SessionStart(IParameterator parameterator, ILogFormatter formatter, ILogHandler handler)
        {
            if (Instance != null)
                SessionStop();

            Instance = new DefaultLogger(parameterator);
            // Both setters throw on null, and the formatter and handler must be set before any
            // message is logged.
            Instance.SetFormatter(formatter);
            Instance.SetHandler(handler);
        }
        
        public static void SessionStop()
        {
            if (Instance != null)
            {
                Instance.Dispose();
                Instance = null;
            }
        }
        
        public static string NewSessionId()
        {
            // Uses local time to the millisecond, in the form
            // year-month-day_hour:minute:second.fraction.
            return string.Format("{0:yyyy-MM-dd_HH:mm:ss.fff}", DateTime.Now);
        }
    }
}
