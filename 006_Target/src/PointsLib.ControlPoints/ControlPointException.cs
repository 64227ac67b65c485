/*
 * Assembly-internal exception for control point errors, such as an empty candidate point set.
 */
using System;

namespace PointsLib.ControlPoints
{
    internal class ControlPointException : Exception
    {
        /// <summary>
        /// Passes the message unchanged to the base Exception.
        /// </summary>
        internal ControlPointException(string message) : base(message)
        {

        }
    }
}
