/*
 * Accumulates binary output in an in-memory stream and copies it to another stream. The Write
 * methods append values converted by the EndianConverter, raw arrays, or arrays padded to an
 * alignment. CopyTo rewinds the buffer and streams all of it out. GetObjectId reports
 * ulong.MaxValue.
 */
using System.IO;

namespace GemBox.Document
{
    internal sealed class TableWriter : StreamOwnerBase
    {
        internal TableWriter()
        {
            adal = new MemoryStream();
            adak = true;
            adan = new EndianConverter(true);
        }

        internal Stream GetStream()
        {
            return adal;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override ulong GetObjectId()
        {
            return ulong.MaxValue;
        }

        internal void WriteUInt8(byte value)
        {
            adal.WriteByte(value);
        }

        internal void WriteUInt16(ushort value)
        {
            adal.Write(adan.GetBytes(value), 0, 2);
        }

        internal void WriteUInt32(uint value)
        {
            adal.Write(adan.GetBytes(value), 0, 4);
        }

        internal void WriteUInt64(ulong value)
        {
            adal.Write(adan.GetBytes(value), 0, 8);
        }

        internal void WriteBytes(byte[] data)
        {
            adal.Write(data, 0, data.Length);
        }

        internal void WritePadded(byte[] data, ushort alignment, byte padding)
        {
            // Pads with the given byte until the written length is a multiple of alignment: 5
            // bytes with alignment 4 leave remainder 1 and get 3 padding bytes. An alignment of 0
            // throws DivideByZeroException.
            var remainder = (uint) (data.Length % alignment);
            adal.Write(data, 0, data.Length);
            if (remainder == 0U)
            {
                return;
            }

            for (uint index = 0; index < alignment - remainder; index++)
            {
                adal.WriteByte(padding);
            }
        }

        internal void WritePadded(byte[] data, ushort alignment, uint padding)
        {
            var remainder = (uint) (data.Length % alignment);
            adal.Write(data, 0, data.Length);
            if (remainder == 0U)
            {
                return;
            }

            // The gap must be a whole number of 32-bit words. Four bytes with alignment 8 leave a
            // gap of 4 and get one WriteUInt32, while 6 bytes leave a gap of 2 and throw jfl after
            // the data has already been written.
            if ((alignment - remainder & 3) != 0U)
            {
                throw new jfl();
            }

            for (uint index = 0; index < (alignment - remainder) / 4U; index++)
            {
                WriteUInt32(padding);
            }
        }

        internal void CopyTo(Stream destination)
        {
            // The BinaryReader is not disposed, so the buffer stays open. Reading restarts at
            // position 0 and ends on the first chunk shorter than 512 bytes, which is empty when
            // the length is a multiple of 512. Afterwards the position is at the end, so later
            // writes append.
            var reader = new BinaryReader(GetStream());
            reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            byte[] buffer;
            do
            {
                buffer = reader.ReadBytes(512);
                destination.Write(buffer, 0, buffer.Length);
            } while (buffer.Length == 512);

            destination.Flush();
        }
    }
}
