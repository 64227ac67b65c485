/*
 * Defines a scanner exception type whose constructors only pass the message and inner exception on
 * to Exception.
 */
using System;

namespace ScannerControl
{
    public class LaserScannerException : Exception
    {
        public LaserScannerException()
        : base()
        {
        }

        public LaserScannerException(string message)
            : base(message)
        {
        }

        public LaserScannerException(string message, Exception ex)
            : base(message, ex)
        {
        }
        
    }  
    
}
