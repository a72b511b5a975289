/*
 * Exception subclass carrying an optional message and no other state.
 */
using System;

internal sealed class ImageDecodeException : Exception
{
    public ImageDecodeException(string message) : base(message)
    {
    }

    public ImageDecodeException()
    {
    }
}
