using System;

namespace ScannerControl
{
	/// <summary>
	/// Encapsulates for exception for the Scanner Control
	/// </summary>
	public class ProfileScannerException : Exception
	{
		/// <summary>
		/// Creates a new instance of the <see cref="ProfileScannerException"/> without detailed information.
		/// </summary>
		public ProfileScannerException ()
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ProfileScannerException"/> with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the exception.</param>
		public ProfileScannerException ( string message ) : base ( message )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileScannerException"/> with a specified error message and 
		/// a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="ex">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, 
		/// the current exception is raised in a catch block that handles the inner exception.</param>
		public ProfileScannerException ( string message, Exception ex ) : base ( message, ex )
		{
		}
	}
}
