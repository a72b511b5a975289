/*
 * Wraps a stream so that every byte read or written through it updates a running table-driven
 * CRC-32. The register starts at all ones, and GetChecksum returns it XORed with all ones, so the
 * checksum covers every byte passed since construction or the last ResetChecksum. AppendChecksum
 * and VerifyChecksum write or read that value as a big-endian 32-bit integer on a separate stream.
 */
using System.Diagnostics;
using System.IO;

#nullable disable
internal sealed class Crc32Stream : NonSeekableStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint _crc;

    public Crc32Stream(Stream stream, bool leaveOpen = true)
        : base(stream, leaveOpen)
    {
        this.ResetChecksum();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] Table = CreateTable();

    /// <summary>
    /// Entry i is i shifted right eight times, with the polynomial XORed in each time the bit
    /// shifted out is 1; entry 0 therefore stays 0.
    /// </summary>
    private static uint[] CreateTable()
    {
        uint[] table = new uint[256];
        for (int i = 0; i < table.Length; i++)
        {
            uint value = (uint)i;
            for (int bit = 0; bit < 8; bit++)
            {
                if ((value & 1U) != 0U)
                {
                    value = 0xEDB88320U ^ (value >> 1);
                }
                else
                {
                    value >>= 1;
                }
            }

            table[i] = value;
        }

        return table;
    }

    public void ResetChecksum()
    {
        this._crc = uint.MaxValue;
    }

    public uint GetChecksum()
    {
        return this._crc ^ uint.MaxValue;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = base.Read(buffer, offset, count);
        // Only the bytes actually returned are hashed, so a read of 0 at the end of the stream
        // leaves the register unchanged.
        if (read > 0)
        {
            this._crc = UpdateCrc(this._crc, buffer, offset, read);
        }

        return read;
    }

    public override int ReadByte()
    {
        int value = this.aGuJKjyjl4hzmUl4d8().ReadByte();
        // ReadByte returns -1 at the end of the stream, so only values 0 to 255 reach the
        // register.
        if (value >= 0)
        {
            this._crc = UpdateCrc(this._crc, value);
        }

        return value;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        base.Write(buffer, offset, count);
        this._crc = UpdateCrc(this._crc, buffer, offset, count);
    }

    public override void WriteByte(byte value)
    {
        this.aGuJKjyjl4hzmUl4d8().WriteByte(value);
        this._crc = UpdateCrc(this._crc, value);
    }

    public void AppendChecksum(Stream stream)
    {
        StreamExtensions2.WriteUInt32BigEndian(stream, this.GetChecksum());
    }

    /// <summary>
    /// Reads four bytes from the given stream, not from the wrapped one, and compares them
    /// big-endian with the current checksum; the register is not reset afterwards.
    /// </summary>
    public bool VerifyChecksum(Stream stream)
    {
        return StreamExtensions2.ReadUInt32BigEndian(stream) == this.GetChecksum();
    }

    internal static uint UpdateCrc(uint crc, byte[] buffer, int offset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The low byte of the register XOR the input byte selects a table entry, which is
            // XORed with the register shifted right by 8.
            crc = Table[(crc ^ buffer[offset + i]) & 0xFF] ^ (crc >> 8);
        }

        return crc;
    }

    private static uint UpdateCrc(uint crc, int value)
    {
        return Table[(crc ^ (uint)value) & 0xFF] ^ (crc >> 8);
    }
}
#nullable restore
