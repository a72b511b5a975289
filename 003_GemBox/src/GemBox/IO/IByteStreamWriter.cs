/*
 * Writes single bytes to a stream, tracks the position and the line and column, and can look back
 * at the previously written byte.
 */
namespace GemBox.IO;

internal interface IByteStreamWriter : IDisposable
{
    Stream Stream { get; }

    long Position { get; set; }

    int LineNumber { get; }

    int LinePosition { get; }

    byte PeekPrevious();

    void Write(byte value);
}
