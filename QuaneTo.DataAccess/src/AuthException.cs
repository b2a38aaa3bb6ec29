using System;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Raised when the identity service refuses a sign-in or answers without tokens.
    /// </summary>
    public class AuthException : Exception
    {
        public AuthException(string message)
            : base(message)
        {
        }

        public AuthException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
