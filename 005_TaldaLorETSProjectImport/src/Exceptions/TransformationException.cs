/*
 * Reports a failure while transforming imported data and can wrap the exception that caused it.
 */
using System;

namespace TaldaLor.ETS.Project.Import.Exceptions
{
    [Serializable]
    public class TransformationException : EtsImportException
    {
        public TransformationException() { }
        public TransformationException(string message) : base(message) { }
        public TransformationException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
