using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

/// <summary>
/// Reads either whole bytes or single bits, most significant bit first. The position stays on the
/// current byte until all 8 of its bits have been consumed.
/// </summary>
internal sealed class BitStreamReader {
    private byte[] _data;
    private int _position;
    private int _bitIndex = 7;

    public BitStreamReader(byte[] data) {
        _data = data;
    }

    public short Read() {
        return (short)(_data[_position++] & 255);
    }

    public void Read(short[] buffer) {
        for (int i = 0; i < buffer.Length; i++) {
            buffer[i] = (short)(_data[_position++] & 255);
        }
    }

    /// <summary>
    /// Read advances the position, so Skip(-1) steps back onto the same byte for the next bit. The
    /// step back is omitted only after bit 0, so the reader then moves on to the next byte and
    /// restarts at bit 7.
    /// </summary>
    public int ReadBit() {
        short value = Read();
        short mask = (short)(1 << _bitIndex);
        int bit = (value & mask) >> _bitIndex;
        _bitIndex--;

        if (_bitIndex == -1) {
            _bitIndex = 7;
            return bit;
        }

        Skip(-1);
        return bit;
    }

    /// <summary>
    /// Accumulates bits most significant first. For example, the bits 1, 0, 1 give 5. Counts above
    /// 32 shift earlier bits out of the int.
    /// </summary>
    public int ReadBits(long count) {
        int result = 0;

        for (int i = 0; i < count; i++) {
            result = result << 1 | ReadBit();
        }

        return result;
    }

    public void Skip(int count) {
        _position += count;
    }

    /// <summary>
    /// Consumes the remaining bits of a partly read byte, so the next read starts at a byte
    /// boundary. Does nothing when already aligned.
    /// </summary>
    public void AlignToByte() {
        if (_bitIndex != 7) {
            ReadBits(_bitIndex + 1);
        }
    }

    /// <summary>
    /// Compares the byte position only. While a byte is partly read, the position still points at
    /// that byte.
    /// </summary>
    public bool IsAtEnd() {
        return _position == _data.Length;
    }
}
