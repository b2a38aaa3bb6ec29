using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Raised when the server can't be reached; AdditionalMessage says what was being sent.
    /// </summary>
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message, Exception innerException, string additionalMessage)
            : base(message, innerException)
        {
            AdditionalMessage = additionalMessage;
        }

        public string AdditionalMessage { get; set; }

        public static ServerConnectionException Create(Exception innerException, string additionalMessage)
        {
            return new ServerConnectionException("Server connection failed: " + innerException?.Message, innerException, additionalMessage);
        }
    }
}
