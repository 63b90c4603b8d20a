// Stand-in for the WDTransport library's exceptions: the failures its sessions report.
using System;

namespace WDTransport.Extensions
{
    public class TransportException : Exception
    {
        public TransportException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The user name or the password is wrong.
    /// </summary>
    public class InvalidUserException : TransportException
    {
        public InvalidUserException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The device user is not known, or may not do this.
    /// </summary>
    public class AccessDeniedException : TransportException
    {
        public AccessDeniedException(string message)
            : base(message)
        {
        }
    }

    public static class ExceptionExtensions
    {
        /// <summary>
        /// The transport's exception that exception holds, itself or an inner one; else
        /// exception.
        /// </summary>
        public static Exception ToTransportException(this Exception exception)
        {
            for (var inner = exception; inner != null; inner = inner.InnerException)
            {
                if (inner is TransportException)
                {
                    return inner;
                }
            }
            return exception;
        }
    }
}
