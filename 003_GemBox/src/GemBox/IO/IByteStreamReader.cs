namespace GemBox.IO;

internal interface IByteStreamReader : IDisposable
{
    Stream Stream { get; }

    long Position { get; set; }

    /// <summary>
    /// Line and column of the current read position, kept for error reporting.
    /// </summary>
    int LineNumber { get; }

    int LinePosition { get; }

    /// <summary>
    /// Reads the next byte from the current stream without advancing the position.
    /// </summary>
    /// <returns>
    /// The next byte from the input stream represented as a <see cref="int"/>,
    /// or -1 if no more bytes are available.
    /// </returns>
    int Peek();

    /// <summary>
    /// Reads the next byte of the current stream and advances the current position within the stream by one byte.
    /// </summary>
    /// <returns>
    /// The next byte of the current stream represented as a <see cref="int"/>,
    /// or -1 if there are currently no more bytes available to be read.
    /// </returns>
    int Read();

    /// <summary>
    /// Changes the byte that the next Peek or Read returns.
    /// </summary>
    void ReplaceNext(int nextByte);
}
