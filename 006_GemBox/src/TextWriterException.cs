/*
 * Exception type with the three usual constructors: empty, message only, and message with an inner
 * exception.
 */
using System;

internal sealed class TextWriterException : Exception
{
    public TextWriterException()
    {
    }

    public TextWriterException(string message)
      : base(message)
    {
    }

    public TextWriterException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
}
