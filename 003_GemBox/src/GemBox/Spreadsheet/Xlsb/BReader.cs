/*
 * Reads little-endian primitives, length-prefixed strings, 7-bit encoded integers and packed bits
 * from a BinaryReader, counting consumed bytes in BytesRead. StartRecord sets a byte limit and
 * zeroes the count. Every byte-level read then goes through ValidateState, which throws
 * InvalidRecordException once the limit would be passed; EndRecord lifts the limit again. Bit
 * reads load one byte into a cache and hand out its eight bits one at a time. Byte-level reads are
 * refused until all eight bits of that byte have been consumed.
 */
using System.IO;
using System.Text;

namespace GemBox.Spreadsheet.Xlsb
{
    internal class BReader : System.IDisposable
    {
        private readonly BinaryReader reader;

        /// <summary>
        /// Byte being split into bits; it is loaded only when cachedBytePosition is 0.
        /// </summary>
        private byte cachedByte;

        /// <summary>
        /// Index, from 0 to 7, of the next bit to hand out from cachedByte. A value of 0 means no
        /// byte is pending and byte-level reads are allowed.
        /// </summary>
        private int cachedBytePosition;

        /// <summary>
        /// Bytes consumed since the last StartRecord. Bit reads add to it only when they load a new
        /// byte into the cache.
        /// </summary>
        public int BytesRead { get; private set; }

        // A value of -1 indicates that the record size is not known.
        private int recordSize = -1;

        public BReader(BinaryReader reader)
        {
            this.reader = reader;
        }

        #region Reading methods

        public byte ReadByte()
        {
            ValidateState(1);

            this.BytesRead += 1;

            return this.reader.ReadByte();
        }

        public byte[] ReadBytes(int count)
        {
            ValidateState(count);

            this.BytesRead += count;

            return this.reader.ReadBytes(count);
        }

        public double ReadDouble()
        {
            ValidateState(8);

            this.BytesRead += 8;

            return this.reader.ReadDouble();
        }

        public short ReadInt16()
        {
            ValidateState(2);

            this.BytesRead += 2;

            return this.reader.ReadInt16();
        }

        public int ReadInt32()
        {
            ValidateState(4);

            this.BytesRead += 4;

            return this.reader.ReadInt32();
        }

        public long ReadInt64()
        {
            ValidateState(8);

            this.BytesRead += 8;

            return this.reader.ReadInt64();
        }

        public ushort ReadUInt16()
        {
            ValidateState(2);

            this.BytesRead += 2;

            return this.reader.ReadUInt16();
        }

        public uint ReadUInt32()
        {
            ValidateState(4);

            this.BytesRead += 4;

            return this.reader.ReadUInt32();
        }

        public ulong ReadUInt64()
        {
            ValidateState(8);

            this.BytesRead += 8;

            return this.reader.ReadUInt64();
        }

        #endregion

        #region Complex reading methods

        /// <summary>
        /// Each byte adds its low 7 bits, lowest group first, and a set high bit means another byte
        /// follows. Example: 0x96, 0x01 gives 0x16 | (0x01 &lt;&lt; 7) = 150. Reading a sixth byte
        /// would go past 35 bits, so FormatException is thrown instead.
        /// </summary>
        public int Read7BitEncodedInt()
        {
            int result = 0;
            int bitsRead = 0;
            byte currentByte;

            do
            {
                if (bitsRead == 5 * 7)
                {
                    throw new System.FormatException();
                }

                currentByte = this.ReadByte();
                result |= (currentByte & 0x7F) << bitsRead;
                bitsRead += 7;
            } while ((currentByte & 0x80) != 0);

            return result;
        }

        public bool RecordContainsMoreData
        {
            get
            {
                // With no record started, recordSize is -1, so this is false.
                return this.recordSize - this.BytesRead > 0;
            }
        }

        public byte[] ReadRecordRemainder()
        {
            // Reads whatever the current record has left, based on the size given to StartRecord.
            return this.ReadBytes(this.recordSize - this.BytesRead);
        }

        public string ReadWideString()
        {
            // The count is in UTF-16 code units, so 3 means 6 bytes. uint.MaxValue marks a null
            // string, which matches BWriter.WriteWideString.
            var numberOfChars = this.ReadUInt32();

            if (numberOfChars == uint.MaxValue)
            {
                return null;
            }

            var bytes = this.ReadBytes((int)numberOfChars * sizeof(char));

            return Encoding.Unicode.GetString(bytes);
        }

        public string ReadLPWideString()
        {
            // Same layout as ReadWideString, but with a 16-bit count and no null marker.
            var numberOfChars = this.ReadUInt16();
            var bytes = this.ReadBytes(numberOfChars * sizeof(char));

            return Encoding.Unicode.GetString(bytes);
        }

        public byte[] ReadByteBuffer()
        {
            // An Int32 length prefix in bytes, as BWriter.WriteByteBuffer writes it.
            int length = this.ReadInt32();

            return this.ReadBytes(length);
        }

        public int ReadInt24()
        {
            var byte0 = this.ReadByte();
            var byte1 = this.ReadByte();
            var byte2 = this.ReadByte();

            // Little-endian order: bytes 0x01, 0x02, 0x03 give 0x030201. The result is never
            // negative.
            return byte2 << 16 | (byte1 << 8) | byte0;
        }

        #endregion

        #region Bit reading methods

        public bool ReadBit()
        {
            this.CacheByteIfNecessary();

            var value = BitOps.IsBitSet(this.cachedByte, this.cachedBytePosition);

            this.cachedBytePosition++;
            this.AfterReadingBits();

            return value;
        }

        /// <summary>
        /// Bit i of the result comes from the i-th bit read, so bits are assembled in read order
        /// starting at bit 0.
        /// </summary>
        public int ReadBits(int bitCount)
        {
            int result = 0;

            for (int i = 0; i < bitCount; i++)
            {
                result = BitOps.SetBit(result, this.ReadBit(), i);
            }

            return result;
        }

        /// <summary>
        /// Loading the byte through ReadByte counts it in BytesRead and checks it against the
        /// record limit.
        /// </summary>
        private void CacheByteIfNecessary()
        {
            if (this.cachedBytePosition == 0)
                this.cachedByte = this.ReadByte();
        }

        private void AfterReadingBits()
        {
            // After the eighth bit the cache is cleared, so the next bit read loads a fresh byte
            // and byte-level reads are allowed again.
            if (this.cachedBytePosition == 8)
            {
                this.cachedBytePosition = 0;
                this.cachedByte = 0;
            }
        }

        #endregion

        /// <summary>
        /// Runs before every byte-level read, including the one that loads a byte for bit reading.
        /// </summary>
        private void ValidateState(int bytesToRead)
        {
            if (this.recordSize >= 0 && this.BytesRead + bytesToRead > this.recordSize)
            {
                throw new InvalidRecordException("Too much data was read from the record.");
            }

            if (this.cachedBytePosition != 0)
            {
                throw new InvalidRecordException("The single-bit reading was not finished");
            }
        }

        /// <summary>
        /// Zeroes BytesRead so that the new limit applies to this record alone.
        /// </summary>
        public void StartRecord(int nextRecordSize)
        {
            this.recordSize = nextRecordSize;
            this.BytesRead = 0;
        }

        public void EndRecord()
        {
            // Only the limit is removed; BytesRead keeps its value.
            this.recordSize = -1;
        }

        #region IDisposable interface

        public void Dispose()
        {
            this.reader.Dispose();
        }

        #endregion
    }
}
