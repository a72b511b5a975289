/*
 * Stream wrapper that keeps a running CRC-32 of every byte read from or written to the inner
 * stream. It uses the standard reflected polynomial 0xEDB88320 with a table-driven, byte-at-a-time
 * update. The CRC starts at all ones and is inverted on output. Callers reset it, pass data
 * through, then write or verify the four-byte big-endian value.
 */
using System.Diagnostics;
using System.IO;

internal sealed class Crc32Stream : StreamWrapper
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint crc;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] crcTable = CreateTable();

    public Crc32Stream(Stream des, bool ownsStream = true) : base(des, ownsStream)
    {
        ResetCrc();
    }

    /// <summary>
    /// Precomputes the CRC remainder for each of the 256 byte values by shifting out eight bits, so
    /// updates need one lookup per byte.
    /// </summary>
    private static uint[] CreateTable()
    {
        uint[] array = new uint[256];

        for (int i = 0; i < array.Length; i++)
        {
            uint num = (uint)i;
            for (int j = 0; j < 8; j++)
            {
                if ((num & 1) != 0)
                {
                    num = 0xEDB88320u ^ (num >> 1);
                }
                else
                {
                    num >>= 1;
                }
            }

            array[i] = num;
        }

        return array;
    }

    public void ResetCrc()
    {
        crc = uint.MaxValue;
    }

    public uint GetCrc()
    {
        // Applies the final inversion without changing the running state, so it can be called
        // repeatedly.
        return crc ^ 0xFFFFFFFFu;
    }

    public override int Read(byte[] array, int offset, int count)
    {
        int num = base.Read(array, offset, count);
        // Only the bytes actually returned are hashed, and end of stream (0) leaves the CRC
        // unchanged.
        if (num > 0)
        {
            crc = UpdateCrc(crc, array, offset, num);
        }

        return num;
    }

    public override int ReadByte()
    {
        // Reads the inner stream directly, so the byte is hashed exactly once, here.
        int num = GetInnerStream().ReadByte();
        if (num >= 0)
        {
            crc = UpdateCrc(crc, num);
        }

        return num;
    }

    public override void Write(byte[] array, int offset, int count)
    {
        base.Write(array, offset, count);
        crc = UpdateCrc(crc, array, offset, count);
    }

    public override void WriteByte(byte b)
    {
        GetInnerStream().WriteByte(b);
        crc = UpdateCrc(crc, b);
    }

    public void WriteCrc(Stream s)
    {
        StreamExtensions2.WriteUInt32BigEndian(s, GetCrc());
    }

    public bool VerifyCrc(Stream s)
    {
        // Consumes four bytes from the given stream and compares them with the current value.
        return StreamExtensions2.ReadUInt32BigEndian(s) == GetCrc();
    }

    internal static uint UpdateCrc(uint crc, byte[] bytes, int index, int count)
    {
        for (int i = 0; i < count; i++)
        {
            crc = crcTable[(int)(crc ^ bytes[index + i]) & 0xFF] ^ (crc >> 8);
        }

        return crc;
    }

    private static uint UpdateCrc(uint crc, int b)
    {
        return crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
    }
}
