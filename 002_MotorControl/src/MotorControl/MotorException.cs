using System;

namespace MotorControl
{
    /// <summary>
    /// An exception for errors when controlling a motor.
    /// </summary>
    public class MotorException : Exception
    {
        /// <summary>
        /// Motor throws this for unknown motor types.
        /// </summary>
        public MotorException() { }
        public MotorException(string message) : base(message) { }
        public MotorException(string message, Exception ex) : base(message, ex) { }
    }
}
