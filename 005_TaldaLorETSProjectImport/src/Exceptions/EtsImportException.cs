/*
 * Common base for import errors, so one catch covers them all. The protected constructors allow
 * creation only through subclasses.
 */
using System;

namespace TaldaLor.ETS.Project.Import.Exceptions
{
    [Serializable]
    public abstract class EtsImportException : Exception
    {
        protected EtsImportException() { }
        protected EtsImportException(string message) : base(message) { }
        protected EtsImportException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
