/*
 * Reports input in a version the import cannot handle, with an optional message and an optional
 * inner exception.
 */
using System;

namespace TaldaLor.ETS.Project.Import.Exceptions
{
    [Serializable]
    public class UnsupportedVersionException : EtsImportException
    {
        public UnsupportedVersionException() { }
        public UnsupportedVersionException(string message) : base(message) { }
        public UnsupportedVersionException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
