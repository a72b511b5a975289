/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

sealed class ArgumentRangeException : Exception
{
    public ArgumentRangeException(string message)
        : base(message)
    {
    }
}
