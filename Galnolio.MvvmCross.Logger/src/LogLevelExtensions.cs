/*
 * Turns a level name back into a LogLevel. It accepts only the exact, case-sensitive names that
 * LogLevel's ToString produces, which is the form RequiredLogParameters stores.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;

    public static class LogLevelExtensions
    {
        public static LogLevel Parse(string txt)
        {
            if (LogLevel.Trace.ToString() == txt)
                return LogLevel.Trace;
            if (LogLevel.Info.ToString() == txt)
                return LogLevel.Info;
            if (LogLevel.Debug.ToString() == txt)
                return LogLevel.Debug;
            if (LogLevel.Warning.ToString() == txt)
                return LogLevel.Warning;
            if (LogLevel.Error.ToString() == txt)
                return LogLevel.Error;
            if (LogLevel.Fatal.ToString() == txt)
                return LogLevel.Fatal;
            
            // Any other text, such as "warning" or null, throws instead of falling back to a
            // default.
            throw new Exception(string.Format("LogLevel enumeration don't support {0} value", txt));
        }
    }
}
