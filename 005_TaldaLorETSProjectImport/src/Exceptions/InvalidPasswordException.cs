/*
 * Reports a rejected password. This class offers no constructor that takes an inner exception.
 */
using System;

namespace TaldaLor.ETS.Project.Import.Exceptions
{
    [Serializable]
    public class InvalidPasswordException : EtsImportException
    {
        public InvalidPasswordException() { }
        public InvalidPasswordException(string message) : base(message) { }
    }
}
