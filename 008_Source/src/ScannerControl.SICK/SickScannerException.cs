/*
 * Raised when a scanner reply is malformed or the connection drops; it derives from
 * ProfileScannerException, so handlers of that type also catch it.
 */
namespace ScannerControl.SICK {
    using System;

  public class SickScannerException: ProfileScannerException {
    public SickScannerException(): base() { }
    public SickScannerException(string message): base(message) { }
    public SickScannerException(string message, Exception ex): base(message, ex) { }
  }
}
