/*
 * Adds nothing to ctw and forwards the stream and the leaveOpen flag.
 */
using System.IO;

internal sealed class StreamBackedPart : ctw
{
    public StreamBackedPart(Stream stream, bool leaveOpen) : base(stream, leaveOpen)
    {
    }
}
