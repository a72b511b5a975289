/*
 * A cursor over a byte array that reads and writes a 16-bit Half at the current index, using
 * BitConverter's byte order. Advance moves the index.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal struct HalfBuffer
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] _dataByteArray;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _dataIndex;

    internal HalfBuffer(byte[] dataByteArray, int dataIndex)
    {
        _dataByteArray = dataByteArray;
        _dataIndex = dataIndex;
    }

    /// <summary>
    /// 16-bit IEEE 754 floating-point value.
    /// </summary>
    public Half ReadHalf() => BitConverter.ToHalf(_dataByteArray, _dataIndex);

    /// <summary>
    /// 16-bit IEEE 754 floating-point value.
    /// </summary>
    public void WriteHalf(Half value) => BitConverter.TryWriteBytes(new Span<byte>(_dataByteArray, _dataIndex, 2), value);

    /// <summary>
    /// The step is 4 bytes, so any bytes after the 2-byte value are skipped.
    /// </summary>
    public void Advance() => _dataIndex += 4;

    public override string ToString()
    {
        // The byte at index + 1 is printed before the byte at index, so the higher byte of the
        // value comes first.
        return string.Format(CultureInfo.InvariantCulture, "{0} (0x{1}{2})", ReadHalf(), HexFormatter.ToHex(_dataByteArray[_dataIndex + 1], 8), HexFormatter.ToHex(_dataByteArray[_dataIndex], 8));
    }
}
