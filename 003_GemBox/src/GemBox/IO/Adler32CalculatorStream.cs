/*
 * Passes bytes through to a base stream and keeps a running Adler-32 checksum of every byte read
 * or written. Reads and writes share the same two sums. WriteAdler32 emits the checksum as four
 * big-endian bytes, and CheckAdler32 consumes four bytes and compares them. Call Reset to start a
 * new checksum.
 */
using System.IO;

namespace GemBox.IO
{
	// Provides read/write functionality for serial streams used in Adler32 calculation.
	internal sealed class Adler32CalculatorStream : NonSeekableTransformStream
	{
		/// <summary>
		/// The largest prime below 65536; both sums are reduced modulo it after each byte.
		/// </summary>
		private const uint Adler32Base = 65521;

		/// <summary>
		/// adler1 is one plus the sum of all bytes, and adler2 is the sum of the adler1 values
		/// after each byte.
		/// </summary>
		private uint adler1;
		private uint adler2;

		public Adler32CalculatorStream(Stream baseStream, bool leaveOpen = true) : base(baseStream, leaveOpen)
		{
			this.Reset();
		}

		// Resets internal Adler32 checksum calculation.
		public void Reset()
		{
			// After a single byte 0x01, adler1 is 2 and adler2 is 2, giving a checksum of
			// 0x00020002.
			this.adler1 = 1;
			this.adler2 = 0;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			var bytesRead = base.Read(buffer, offset, count);
			// Only bytes actually delivered are added, so an end-of-stream read of 0 leaves the
			// sums unchanged.
			if (bytesRead > 0)
				UpdateAdler(ref this.adler1, ref this.adler2, buffer, offset, bytesRead);

			return bytesRead;
		}

		public override int ReadByte()
		{
			var value = this.BaseStream.ReadByte();
			// A result of -1 means end of stream and adds nothing.
			if (value >= 0)
				UpdateAdler(ref this.adler1, ref this.adler2, (byte) value);

			return value;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			base.Write(buffer, offset, count);
			UpdateAdler(ref this.adler1, ref this.adler2, buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			this.BaseStream.WriteByte(value);
			UpdateAdler(ref this.adler1, ref this.adler2, value);
		}

		// Writes Adler32 checksum into the stream.
		public void WriteAdler32(Stream stream)
		{
			// adler2 goes first, so the pair forms one big-endian 32-bit value. Both sums are
			// below 65521, so the ushort casts lose nothing.
			stream.WriteUInt16BE((ushort) this.adler2);
			stream.WriteUInt16BE((ushort) this.adler1);
		}

		// Check written Adler32 and the one which is located in the stream.
		public bool CheckAdler32(Stream stream)
		{
			// Reads in the same order WriteAdler32 writes, high half first.
			var s2 = stream.ReadUInt16BE();
			var s1 = stream.ReadUInt16BE();

			return s2 == this.adler2 && s1 == this.adler1;
		}

		private static void UpdateAdler(ref uint s1, ref uint s2, byte[] buffer, int offset, int count)
		{
			// Each byte updates s1 first and then adds the new s1 to s2; this order defines the
			// checksum.
			for (var i = offset; i < offset + count; i++)
			{
				s1 = (s1 + buffer[i]) % Adler32Base;
				s2 = (s2 + s1) % Adler32Base;
			}
		}

		private static void UpdateAdler(ref uint s1, ref uint s2, byte value)
		{
			s1 = (s1 + value) % Adler32Base;
			s2 = (s2 + s1) % Adler32Base;
		}
	}
}
