/*
 * An exception type that carries only a message, with no inner exception.
 */
using System;

internal class RemoteSigningException : Exception
{
    public RemoteSigningException(string message) : base(message)
    {
    }
}
