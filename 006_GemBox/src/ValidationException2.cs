/*
 * Exception that carries only a message.
 */
using System;

internal class ValidationException2 : Exception
{
    public ValidationException2(string message)
        : base(message)
    {
    }
}
