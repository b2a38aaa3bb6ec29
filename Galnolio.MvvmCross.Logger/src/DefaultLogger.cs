/*
 * Filters messages by a session log level, formats each accepted one with the current parameter
 * list, and hands it to a handler whose failures go to the debug output. The parameter list comes
 * from an IParameterator at construction and can be changed later by key. The session level is
 * read once, from the list's "LogLevel" entry. A formatter and a handler must both be set before
 * any message is logged, as Logger.SessionStart does.
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.Collections.Generic;

    public class DefaultLogger : ILogger
    {
        /// <summary>
        /// Entries are found by LogParameter.Key, and this same list instance is passed to the
        /// formatter on each send.
        /// </summary>
        private List<LogParameter> parameters;
        private ILogFormatter formatter;
        private ILogHandler handler;
        /// <summary>
        /// Fixed at construction, so later changes to the "LogLevel" parameter, including the ones
        /// SendLog makes, do not change it.
        /// </summary>
        private LogLevel appLogLevel;

        public DefaultLogger(IParameterator paramiterator)
        {
            if (paramiterator != null)
                this.parameters = paramiterator.GetAll();

            // Covers both a null parameterator and one whose GetAll returns null.
            if (this.parameters == null)
                this.parameters = new List<LogParameter>();
            
            // Must run after the list is set, since it searches that list for the level.
            this.appLogLevel = this.GetCurrentLogLevel();
        }
        
        public void Trace(string message)
        {
            this.Trace(message, null);
        }

        public void Trace(string message, Action whenFinish)
        {
            this.SendLog(LogLevel.Trace, message, whenFinish);
        }
        
        public void Info(string message)
        {
            this.Info(message, null);
        }

        public void Info(string message, Action whenFinish)
        {
            this.SendLog(LogLevel.Info, message, whenFinish);
        }

        public void Debug(string message)
        {
            this.Debug(message, null);
        }

        public void Debug(string message, Action whenFinish)
        {
            this.SendLog(LogLevel.Debug, message, whenFinish);
        }
        
        public void Warning(string message)
        {
            this.Warning(message, null);
        }
        
        public void Warning(string message, Action whenFinish)
        {
            this.SendLog(LogLevel.Warning, message, whenFinish);
        }

        public void Error(string message)
        {
            this.Error(message, null);
        }

        public void Error(string message, Action whenFinish)
        {
            this.SendLog(LogLevel.Error, message, whenFinish);
        }

        public void Fatal(string message)
        {
            this.Fatal(message, null);
        }

        public void Fatal(string message, Action whenFinish)
        {
            this.SendLog(LogLevel.Fatal, message, whenFinish);
        }
        
        public void AddLogParameter(string key, string value)
        {
            var parameter = new LogParameter(key, value);
            // IndexOf matches on the key alone, so an existing entry is updated in place and keeps
            // its position; otherwise the new entry is appended.
            var parameterIndex = this.parameters.IndexOf(parameter);

            if (parameterIndex >= 0)
            {
                this.parameters[parameterIndex].Value = value;
                return;
            }

            this.parameters.Add(parameter);
        }
        
        public void RemoveLogParameter(string key)
        {
            if (this.parameters != null && this.parameters.Count > 0)
            {
                // The value does not matter, because equality compares keys only.
                var parameter = new LogParameter(key, string.Empty);
                var parameterIndex = this.parameters.IndexOf(parameter);

                if (parameterIndex >= 0)
                    this.parameters.RemoveAt(parameterIndex);
            }
        }
        
        public void SetHandler(ILogHandler handler)
        {
            // SendLog uses the handler without a null check, so null is refused here.
            if (handler == null)
                throw new ArgumentException("You cannot set logger handler to null");

            this.handler = handler;
        }

        public void SetFormatter(ILogFormatter formatter)
        {
            if (formatter == null)
                throw new ArgumentException("You cannot set logger formatter to null");

            this.formatter = formatter;
        }
        
        /// <summary>
        /// Logger.SessionStop calls this before dropping the instance, and it disposes the handler
        /// along with it.
        /// </summary>
        public void Dispose()
        {
            if (this.handler != null)
            {
                this.handler.Dispose();
                this.handler = null;
            }

            if (this.parameters != null)
            {
                this.parameters.Clear();
                this.parameters = null;
            }

            this.formatter = null;
        }
        
        /// <summary>
        /// Messages below the session's level are dropped. The message's own level is kept in the
        /// "LogLevel" parameter, which the formatters read.
        /// </summary>
        private void SendLog(LogLevel level, string message, Action whenFinish)
        {
            // Example: with the session at Warning (3), an Info (2) message is dropped and an
            // Error (4) message goes on.
            if (level < this.appLogLevel)
                return;

            // Overwrites the level entry with this message's level so formatters show it, while
            // the session threshold stays as read in the constructor.
            this.AddLogParameter("LogLevel", level.ToString());
            var formattedMessage = this.formatter.ApplyFormat(message, this.parameters);
            // whenFinish is passed through unchanged, but the caller gets no error callback,
            // because failures go only to OnError.
            this.handler.Send(formattedMessage, whenFinish, this.OnError);
        }

        private void OnError(Exception ex)
        {
            // Writes the exception to the debug output only; it is not rethrown.
            System.Diagnostics.Debug.WriteLine(ex);
        }


        private LogLevel GetCurrentLogLevel()
        {
            var levelParameterIndex = this.parameters.IndexOf(new LogParameter("LogLevel", string.Empty));

            // No level entry means Trace, which lets everything through; an unrecognised name
            // makes Parse throw, so construction fails.
            return levelParameterIndex < 0 ? LogLevel.Trace : LogLevelExtensions.Parse(this.parameters[levelParameterIndex].Value);
        }
    }
}
