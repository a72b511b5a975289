/*
 * Writes primitives, length-prefixed strings, 7-bit encoded integers and packed bits to a
 * BinaryWriter, in the layouts BReader reads back. Bit writes collect in a cached byte, which goes
 * straight to the underlying writer once it holds eight bits. Every byte-level write throws
 * InvalidOperationException while that byte is only partly filled. The static Write helper runs a
 * callback against a writer over a fresh MemoryStream and returns the bytes produced.
 */
using System;
using System.IO;
using System.Text;

namespace GemBox.Spreadsheet.Xlsb
{
    internal class BWriter : IDisposable
    {
        private readonly BinaryWriter writer;

        private byte cachedByte;

        /// <summary>
        /// Number of bits already placed in cachedByte, from 0 to 7. Any nonzero value blocks
        /// byte-level writes.
        /// </summary>
        private int cachedBytePosition;

        public BWriter(BinaryWriter writer)
        {
            this.writer = writer;
        }

        #region Writing methods

        public void Write(byte value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(byte[] bytes)
        {
            this.ValidateState();
            this.writer.Write(bytes);
        }

        public void Write(double value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(short value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(int value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(long value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(float value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(ushort value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(uint value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        public void Write(ulong value)
        {
            this.ValidateState();
            this.writer.Write(value);
        }

        #endregion

        #region Complex writing methods

        /// <summary>
        /// While at least 0x80 remains, emits the low 7 bits with the high bit set; the last group
        /// is written plain. Example: 150 gives 0x96, then 0x01. Because of the uint cast, a
        /// negative number takes five bytes.
        /// </summary>
        public void Write7BitEncodedInt(int number)
        {
            uint v = (uint)number;

            while (v >= 0x80)
            {
                this.Write((byte)(v | 0x80));
                v >>= 7;
            }

            this.Write((byte)v);
        }

        public void WriteWideString(string str)
        {
            if (str == null)
            {
                // uint.MaxValue stands for null, and BReader.ReadWideString turns it back into
                // null.
                this.Write(uint.MaxValue);
                return;
            }

            var bytes = Encoding.Unicode.GetBytes(str);

            // Goes through Write(int), so this is a 4-byte count of UTF-16 code units, not bytes.
            this.Write(bytes.Length / sizeof(char));
            this.Write(bytes);
        }

        public void WriteLPWideString(string str)
        {
            // A null string is written as an empty one, since this layout has no null marker.
            var safeStr = str ?? "";
            var bytes = Encoding.Unicode.GetBytes(safeStr);

            this.Write((ushort)(bytes.Length / sizeof(char)));
            this.Write(bytes);
        }

        public void WriteByteBuffer(byte[] bytes)
        {
            this.Write(bytes.Length);
            this.Write(bytes);
        }

        public void WriteInt24(int number)
        {
            // Lowest byte first, so 0x030201 is written as 0x01, 0x02, 0x03. Bits above the third
            // byte are dropped.
            this.Write((byte)(number & 0xFF));
            this.Write((byte)((number >> 8) & 0xFF));
            this.Write((byte)((number >> 16) & 0xFF));
        }

        #endregion

        #region Bit writing methods

        /// <summary>
        /// Bits must be written in multiples of eight before any other write; otherwise
        /// ValidateState throws.
        /// </summary>
        public void WriteBit(bool value)
        {
            this.WriteBit(value ? 1 : 0);
        }

        private void WriteBit(int value)
        {
            this.cachedByte = (byte)BitOps.SetBit(this.cachedByte, value, this.cachedBytePosition);

            this.cachedBytePosition++;
            this.AfterWritingBits();
        }

        public void WriteEmptyBits(int bitCount)
        {
            this.WriteBits(0, bitCount);
        }

        /// <summary>
        /// Takes bits from the low end of value: 5 with bitCount 3 writes 1, 0, 1.
        /// </summary>
        public void WriteBits(int value, int bitCount)
        {
            for (int i = 0; i < bitCount; i++)
            {
                this.WriteBit(value & 1);
                value >>= 1;
            }
        }

        private void AfterWritingBits()
        {
            // The full byte goes directly to the underlying writer, bypassing ValidateState, and
            // the cache is cleared for the next run of bits.
            if (this.cachedBytePosition == 8)
            {
                this.cachedBytePosition = 0;
                this.writer.Write(this.cachedByte);
                this.cachedByte = 0;
            }
        }

        #endregion

        private void ValidateState()
        {
            // Bit writing must finish before writing other kinds of data.
            if (this.cachedBytePosition != 0)
            {
                throw new InvalidOperationException("The single-bit writing was not finished");
            }
        }

        #region IDisposable interface

        public void Dispose()
        {
            this.writer.Dispose();
        }

        #endregion

        /// <summary>
        /// Any bits that have not yet filled a byte when writerAction returns are not part of the
        /// result.
        /// </summary>
        public static byte[] Write(Action<BWriter> writerAction)
        {
            using (var memoryStream = new MemoryStream())
            {
                var writer = new BWriter(new BinaryWriter(memoryStream));
                writerAction(writer);

                // Move to start before converting memory stream into array.
                memoryStream.Position = 0;

                return memoryStream.ToArray();
            }
        }
    }
}
