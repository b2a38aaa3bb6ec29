/*
 * Declares the logging contracts: a logger that formats messages with a parameter list and passes
 * them to a handler, handlers that report completion or failure through callbacks, a reader over
 * stored log files, and a source of initial parameters.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The numeric order matters because DefaultLogger drops any message whose level is below the
    /// session level, so Trace lets everything through and Fatal lets only Fatal through.
    /// </summary>
    public enum LogLevel
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5
    }
    
    public interface ILogger : IDisposable
    {
        void Trace(string message);
        void Trace(string message, Action whenFinish);

        void Info(string message);
        void Info(string message, Action whenFinish);

        void Debug(string message);
        void Debug(string message, Action whenFinish);

        void Warning(string message);
        void Warning(string message, Action whenFinish);

        void Error(string message);
        void Error(string message, Action whenFinish);

        void Fatal(string message);
        void Fatal(string message, Action whenFinish);

        void AddLogParameter(string key, string value);
        void RemoveLogParameter(string key);

        void SetHandler(ILogHandler handler);
        void SetFormatter(ILogFormatter formatter);
    }
    
    public interface ILogHandler : IDisposable
    {
        /// <summary>
        /// Implementations report the outcome through the callbacks rather than a return value, and
        /// the shown handlers check each callback for null before calling it.
        /// </summary>
        void Send(string message, Action whenFinish, Action<Exception> whenError);
    }
    
    public interface ISynchronisableLogHandler : ILogHandler
    {
        void TrySynchronise();
    }
    
    public interface ILogFormatter
    {
        string ApplyFormat(string message, List<LogParameter> parameters);
    }
    
    public interface ILogReader
    {
        /// <summary>
        /// The names returned here are passed back to RemoveLogFile and GetLogFromFile.
        /// </summary>
        List<string> GetLogFiles();

        void RemoveLogFile(string filename);
        
        string GetLogFromFile(string filename);
    }
    
    public interface IParameterator
    {
        List<LogParameter> GetAll();
    }
}
