using System;

/// <summary>
/// Reads values from a stream.
/// </summary>
internal interface IStreamReader2
{
    byte ReadByte();

    int ReadInt32();

    /// <summary>
    /// Returns an int count, so check it rather than assume the span was filled.
    /// </summary>
    int ReadInto(Span<byte> buffer);
}
