#region Using directives

using System;

#endregion

namespace TaldaLor.Interface.Driver
{
	/// <summary>
	/// Result of a driver call: a success flag, an optional message and, on failure, an optional
	/// exception.
	/// </summary>
	public class DriverResult
	{
		#region cTor

		/// <summary>
		/// The default result counts as a success with no message; failures pass false.
		/// </summary>
		public DriverResult()
			: this(true, null)
		{
		}

		public DriverResult(bool success)
			: this(success, null)
		{
		}

		public DriverResult(bool success, string message)
		{
			Success = success;
			Message = message;
		}

		/// <summary>
		/// A result built from an exception is always a failure.
		/// </summary>
		public DriverResult(Exception exception, string message)
		{
			Success = false;
			Exception = exception;
			Message = message;
		}

		#endregion

		#region Public API

		public bool Success
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}

		public Exception Exception
		{
			get;
			set;
		}

		#endregion
	}
}
