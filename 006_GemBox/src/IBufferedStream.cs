using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

/// <summary>
/// Offset is a position within a buffer of GetCapacity bytes, so SetOffset values outside 0 to the
/// capacity are out of range.
/// </summary>
internal interface IBufferedStream : IRandomAccess, IDisposableBuffer
{
    int GetCapacity();

    void Reset();

    int GetOffset();

    void SetOffset(int value);

    /// <summary>Returns a byte from the underlying stream.</summary>
    byte ReadByte();

    void Write(byte[] buffer, int offset, int length);
}
