/*
 * Internal exception raised with or without a message.
 */
using System;

internal sealed class CodecException : Exception
{
    internal CodecException(string message) : base(message) { }

    internal CodecException() : base() { }
}
