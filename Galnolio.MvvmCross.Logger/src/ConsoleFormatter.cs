/*
 * Formats a message as its level, the local time and the text; for example, level Info and text
 * "started" give "Info(<current time>): started".
 */
namespace Galnolio.MvvmCross.Logger
{
    using System;
    using System.Collections.Generic;

    public class ConsoleFormatter : ILogFormatter
    {
        public string ApplyFormat(string message, List<LogParameter> parameters)
        {
            // Matches by key only, so a "LogLevel" parameter must be present;
            // DefaultLogger.SendLog adds one before formatting.
            var levelParameterIndex = parameters.IndexOf(new LogParameter("LogLevel", string.Empty));

            var level = parameters[levelParameterIndex].Value;

            return string.Format("{0}({1}): {2}", level, DateTime.Now.ToString(), message);
        }
    }
}
