/*
 * Computes a CRC-32 over the bytes that pass through a wrapped stream, and can write that value
 * out or compare it with one read from another stream. Reads and writes both go to the inner
 * stream first, then fold only the bytes actually transferred into one running crc field. This
 * uses a 256-entry table built once for the type. ResetCrc starts a new run, and GetCrc reports
 * the value without changing it.
 */
using System;
using System.Diagnostics;
using System.IO;

#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    /// <summary>
    /// Updates CRC32 with streamed data.
    /// </summary>
    internal sealed class Crc32Stream : CrcStreamBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint crc;

        public Crc32Stream(Stream stream, bool leaveOpen = true) : base(stream, leaveOpen)
        {
            ResetCrc();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly static uint[] crcTable = CreateCrcTable();

        /// <summary>
        /// Each entry is its index shifted right eight times, XOR-ing in 0xEDB88320 whenever the
        /// low bit was set. Example: 128 reaches 1 after seven shifts, so table[128] is 0xEDB88320,
        /// while table[0] is 0.
        /// </summary>
        static uint[] CreateCrcTable()
        {
            uint[] table = new uint[256];

            for (int i = 0; i < table.Length; i++)
            {
                uint c = (uint)i;

                for (int k = 0; k < 8; k++)
                {
                    if ((c & 1) != 0)
                    {
                        c = 0xedb88320 ^ (c >> 1);
                    }
                    else
                    {
                        c >>= 1;
                    }
                }

                table[i] = c;
            }

            return table;
        }

        public void ResetCrc()
        {
            crc = uint.MaxValue;
        }

        public uint GetCrc()
        {
            // The final XOR undoes the all-ones start, so with no bytes processed the result is 0.
            return crc ^ uint.MaxValue;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = base.Read(buffer, offset, count);

            if (bytesRead > 0)
            {
                crc = UpdateCrc(crc, buffer, offset, bytesRead);
            }

            return bytesRead;
        }

        public override int ReadByte()
        {
            var b = rXtT9QllJ71Ea7rFnYRhU5().ReadByte();

            // -1 marks end of stream and is not added to the CRC.
            if (b >= 0)
            {
                crc = UpdateCrc(crc, b);
            }

            return b;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            base.Write(buffer, offset, count);
            crc = UpdateCrc(crc, buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            rXtT9QllJ71Ea7rFnYRhU5().WriteByte(value);
            crc = UpdateCrc(crc, value);
        }

        public void WriteCrc(Stream stream)
        {
            StreamHelper.wfb(stream, GetCrc());
        }

        public bool VerifyCrc(Stream stream)
        {
            return StreamHelper.wfa(stream) == GetCrc();
        }

        internal static uint UpdateCrc(uint crc, byte[] buffer, int offset, int       count)
        {
            for (int i = 0; i < count; i++)
            {
                // The low byte of the running value XOR the next input byte picks the entry, which
                // is XOR-ed with the value shifted right by eight.
                crc = crcTable[((int)crc ^ buffer[offset + i]) & 0xFF] ^ (crc >> 8);
            }

            return crc;
        }

        static uint UpdateCrc(uint crc, int value)
        {
            return crcTable[(crc ^ value) & 0xFF] ^ (crc >> 8);
        }
    }
}
