/*
 * A plain exception type with the three usual constructors, carrying a message and an optional
 * inner exception.
 */
using System;

internal sealed class CodecException : Exception
{
    public CodecException()
    {
    }
    public CodecException(string message) : base(message)
    {
    }
    public CodecException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
