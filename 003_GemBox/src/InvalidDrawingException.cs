/*
 * Exception type that carries only a message and no inner exception.
 */
using System;

internal class InvalidDrawingException : Exception
{
    public InvalidDrawingException(string message)
        : base(message)
    {
    }
}
