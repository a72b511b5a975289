#nullable disable
using System;
using System.Collections.Generic;
using System.Text;
using GemBox.Document;


/// <summary>
/// Converts values to and from byte arrays using a configurable byte order.
/// </summary>
internal sealed class EndianConverter
{
    private bool littleEndian = true;

    /// <summary>
    /// true means the byte arrays use little-endian order.
    /// </summary>
    internal EndianConverter(bool v)
    {
        littleEndian = v;
    }

    internal ulong ReadUInt64(byte[] value)
    {
        // Check the endianness.
        if (BitConverter.IsLittleEndian ^ littleEndian)
            Array.Reverse(value);

        return BitConverter.ToUInt64(value, 0);
    }

    internal uint ReadUInt32(byte[] value)
    {
        // Check the endianness.
        if (BitConverter.IsLittleEndian ^ littleEndian)
            Array.Reverse(value);

        return BitConverter.ToUInt32(value, 0);
    }

    internal ushort ReadUInt16(byte[] value)
    {
        // Check the endianness.
        if (BitConverter.IsLittleEndian ^ littleEndian)
            Array.Reverse(value);

        return BitConverter.ToUInt16(value, 0);
    }

    internal string ReadString(byte[] value)
    {
        // Decodes UTF-16 in the chosen order, and an invalid sequence throws.
        string result = new UnicodeEncoding(!littleEndian, true, true).GetString(value);

        // Truncate the string because of length might have been set to bad value.
        int index = result.IndexOf('\0');

        if (index >= 0)
            result = result.Remove(index);

        return result;
    }

    internal byte[] GetBytes(ushort value)
    {
        byte[] bytes = BitConverter.GetBytes(value);

        // Check the endianness.
        if (BitConverter.IsLittleEndian ^ littleEndian)
            Array.Reverse(bytes);

        return bytes;
    }

    internal byte[] GetBytes(uint value)
    {
        byte[] bytes = BitConverter.GetBytes(value);

        // Check the endianness.
        if (BitConverter.IsLittleEndian ^ littleEndian)
            Array.Reverse(bytes);

        return bytes;
    }

    internal byte[] GetBytes(ulong value)
    {
        byte[] bytes = BitConverter.GetBytes(value);

        // Check the endianness.
        if (BitConverter.IsLittleEndian ^ littleEndian)
            Array.Reverse(bytes);

        return bytes;
    }

    internal List<byte> GetBytes(List<uint> value)
    {
        // Each value adds 4 bytes in the chosen order; an empty list gives an empty result.
        List<byte> list = new List<byte>();
        foreach (uint item in value)
        {
            list.AddRange(GetBytes(item));
        }

        return list;
    }
}
