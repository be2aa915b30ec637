/*
 * Holds the outcome of an operation as a success flag, an optional message and an optional
 * exception. Only internal constructors can build it, so code outside the assembly can read
 * results but not create them. The constructors chain so that every path sets Success and Message,
 * and Exception stays null unless an exception or a driver result supplies one.
 */
using System;

namespace TaldaLor.API
{
    /// <summary>
    /// Class to get the result of an method, ok or an exception
    /// </summary>
    public class Result
    {
        #region prop
        public bool Success { get; private set; }

        public string Message { get; private set; }

        public Exception Exception { get; private set; }
        #endregion

        #region ctor
        /// <summary>
        /// Defaults to success with a null message.
        /// </summary>
        internal Result()
           : this(true,
                  message: null)
        { }

        internal Result(bool success)
            : this(success,
                   message: null)
        { }

        internal Result(bool success,
                        string message)
        {
            Success = success;
            Message = message;
        }

        /// <summary>
        /// Always marks failure, even when the exception passed in is null.
        /// </summary>
        internal Result(Exception exception,
                        string message)
        {
            Success = false;
            Exception = exception;
            Message = message;
        }

        /// <summary>
        /// Takes success, message and exception straight from the driver's outcome.
        /// </summary>
        internal Result(TaldaLor.Interface.Driver.DriverResult driverResult)
        {
            Success = driverResult.Success;
            Message = driverResult.Message;
            Exception = driverResult.Exception;
        }
        #endregion ctor
    }
}
