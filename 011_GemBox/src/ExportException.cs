/*
 * An Exception subclass that only forwards a message and an optional inner exception to Exception.
 */
using System;
internal class ExportException : Exception
{
    internal ExportException(string message) : base(message)
    {
    }

    internal ExportException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
