/*
 * Exception type that only forwards a message, and optionally an inner exception, to Exception.
 */
using System;

/// <exclude/>
internal sealed class ProcessingException : Exception
{
    public ProcessingException(string message) : base(message)
    {
    }

    public ProcessingException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
