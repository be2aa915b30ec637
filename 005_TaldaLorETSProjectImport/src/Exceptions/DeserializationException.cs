/*
 * Reports a failure to deserialize import data and can wrap the exception that caused it.
 */
using System;

namespace TaldaLor.ETS.Project.Import.Exceptions
{
    [Serializable]
    public class DeserializationException : EtsImportException
    {
        public DeserializationException() { }
        public DeserializationException(string message) : base(message) { }
        public DeserializationException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
