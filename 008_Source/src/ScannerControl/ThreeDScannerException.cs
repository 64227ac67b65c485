/*
 * Exception type whose three constructors pass an optional message and inner exception straight to
 * System.Exception.
 */
using System;

namespace ScannerControl {
    public class ThreeDScannerException : Exception {
        public ThreeDScannerException(): base() { }
        public ThreeDScannerException(string message): base(message) { }
        public ThreeDScannerException(string message, Exception ex): base(message, ex) { }
    }
}
