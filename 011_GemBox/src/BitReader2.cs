#pragma warning disable CS8981
#pragma warning disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Reads bits MSB-first. position points at the current byte; ReadBit reads it, then steps back one
/// byte unless all eight bits have been consumed.
/// </summary>
internal sealed class BitReader2
{
    private byte[] data;

    private int position;

    private int bitIndex = 7;

    public BitReader2(byte[] data)
    {
        this.data = data;
    }

    /// <summary>
    /// Masking keeps the byte unsigned, so the result is always 0–255.
    /// </summary>
    public short ReadByte()
    {
        return (short)((uint)data[position++] & 0xFFu);
    }

    /// <summary>
    /// Reads one whole byte per element from the current byte position; pending bit state is not
    /// checked.
    /// </summary>
    public void ReadShorts(short[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = (short)((uint)data[position++] & 0xFFu);
        }
    }

    public int ReadBit()
    {
        short current = ReadByte();
        short mask = (short)(1 << bitIndex);
        int bit = (current & mask) >> bitIndex;
        bitIndex--;
        if (bitIndex == -1)
        {
            bitIndex = 7;
            return bit;
        }
        SkipBytes(-1);
        return bit;
    }

    /// <summary>
    /// Bits accumulate MSB-first, e.g. bits 1,0,1 give 5. More than 32 bits shift the earliest ones
    /// out.
    /// </summary>
    public int ReadBits(long count)
    {
        int result = 0;
        for (int i = 0; i < count; i++)
        {
            result = (result << 1) | ReadBit();
        }
        return result;
    }

    public void SkipBytes(int count)
    {
        position += count;
    }

    /// <summary>
    /// Discards the remaining bits of a partly read byte so the next read starts on a byte
    /// boundary.
    /// </summary>
    public void AlignToByte()
    {
        if (bitIndex != 7)
        {
            ReadBits(bitIndex + 1);
        }
    }

    /// <summary>
    /// Uses an exact match on the length; this is true only once the last byte has been fully
    /// consumed.
    /// </summary>
    public bool IsAtEnd()
    {
        return position == data.Length;
    }
}
