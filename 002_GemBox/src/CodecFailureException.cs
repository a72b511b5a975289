/*
 * Exception that carries a message and, optionally, the exception that caused it.
 */
using System;

internal sealed class CodecFailureException : Exception
{
    public CodecFailureException(string message) : base(message) { }

    public CodecFailureException(string message, Exception innerException) : base(message, innerException) { }
}
