/*
 * An exception type that carries an optional message and no other data.
 */
using System;

internal sealed class ProcessingException : Exception
{
    internal ProcessingException(string msg)
        : base(msg)
    {
    }
    internal ProcessingException()
        : base()
    {
    }
}
