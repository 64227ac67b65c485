using System;

namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// Throws an exception for TCP communications errors
    /// </summary>
    public class TCPCommsException : Exception
    {
        /// <summary>
        /// The usual three constructors, so callers can wrap an inner exception.
        /// </summary>
        public TCPCommsException() : base() { }
        public TCPCommsException(string message) : base(message) { }
        public TCPCommsException(string message, Exception ex) : base(message, ex) { }
    }
}
