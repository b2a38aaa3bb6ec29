/*
 * Defines two exceptions: one for a failed token refresh that records a fingerprint flag, and one
 * that wraps the cause of an expired session.
 */
using System;

namespace QuaneTo.DataAccess
{
    public class RefreshTokenException : Exception
    {
        public RefreshTokenException(string message, Exception innerException, bool isFingerprint)
            : base(message, innerException)
        {
            IsFingerprint = isFingerprint;
        }

        public bool IsFingerprint { get; set; }
    }

    public class SessionExpireException : Exception
    {
        /// <summary>
        /// The base constructor gets no inner exception, so the cause is kept only in
        /// InternalException.
        /// </summary>
        public SessionExpireException(Exception exception)
        {
            InternalException = exception;
        }

        public Exception InternalException { get; set; }
    }
}
