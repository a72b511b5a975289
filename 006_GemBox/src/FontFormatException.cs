// The exception the readers throw for corrupt or unsupported data, in the shape its callers use (a message).
using System;

internal sealed class FontFormatException : Exception
{
    public FontFormatException(string message) : base(message)
    {
    }
}
