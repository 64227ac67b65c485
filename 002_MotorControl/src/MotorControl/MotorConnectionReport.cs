/*
 * Holds the immutable outcome of a connection attempt, which only CreateSucess or CreateFail can
 * build. A success carries no message or exception, and reading either one throws
 * InvalidOperationException, so check IsSucessful first.
 */
using System;
using MotorControl.Localisation;

namespace MotorControl
{
	public sealed class MotorConnectionReport
	{
		public bool IsSucessful { get; private set; }

		private string _message;
		public string FailMessage
		{
			get
			{
				if(IsSucessful){throw new InvalidOperationException(ErrorStrings.MESSAGE_IS_NULL_BECAUSE_CONNECTION_WAS_SUCCESSFUL);}
				return _message;
			}
		}

		private MotorException _exception;
		public MotorException Exception
		{
			get
			{
				if (IsSucessful){throw new InvalidOperationException(ErrorStrings.EXCEPTION_IS_NULL_BECAUSE_CONNECTION_WAS_SUCCESSFUL);}
				return _exception;
			}
		}

		private MotorConnectionReport() { }

		internal static MotorConnectionReport CreateSucess()
		{
			return new MotorConnectionReport {IsSucessful = true};
		}

		internal static MotorConnectionReport CreateFail(string message)
		{
			// Rejecting null means every failure report carries text. The MotorException wraps
			// that same text and is created here, not thrown.
			if(message == null) throw new ArgumentNullException(nameof(message));

			return new MotorConnectionReport
			{
				IsSucessful = false,
				_message= message,
				_exception = new MotorException(message)
			};

		}
	}
}
