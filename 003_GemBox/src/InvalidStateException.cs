using System;

/// <summary>
/// Derives from InvalidOperationException, so catch blocks for that type also catch it.
/// </summary>
internal sealed class InvalidStateException : InvalidOperationException
{
    public InvalidStateException()
    {
    }
    public InvalidStateException(string message) : base(message)
    {
    }
}
