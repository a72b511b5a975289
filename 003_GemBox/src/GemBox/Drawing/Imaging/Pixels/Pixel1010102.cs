/*
 * Reads and writes four channels packed into a 4-byte little-endian word at offset. Channels 0 to
 * 2 take 10 bits each, in bits 0-9, 10-19 and 20-29, and channel 3 takes bits 30-31. MoveNext
 * steps one word.
 */
using System.Globalization;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal struct Pixel1010102
	{
		private readonly byte[] bytes;
		private int offset;

		internal Pixel1010102(byte[] bytes, int offset)
		{
			this.bytes = bytes;
			this.offset = offset;
		}

		public byte this[int index]
		{
			get => this.bytes[this.offset + index];
			set => this.bytes[this.offset + index] = value;
		}

		private int GetUInt16(int index) => (this[index + 1] << 8) | this[index + 0];

		private void SetUInt16(int index, int value)
		{
			this[index + 0] = (byte) value;
			this[index + 1] = (byte) (value >> 8);
		}

		public int Channel0
		{
			get => ((this[1] & 3) << 8) | this[0];
			set
			{
				this[0] = (byte) value;
				this[1] = (byte) ((this[1] & ~3) | (value >> 8));
			}
		}

		public int Channel1
		{
			// Channel1 spans bytes 1 and 2, read as a 16-bit value shifted right by 2; Channel2
			// spans bytes 2 and 3, shifted by 4. These setters clear only the channel's own bits
			// and keep the neighbouring ones.
			get => (GetUInt16(1) >> 2) & 1023;
			set => SetUInt16(1, (GetUInt16(1) & ~(1023 << 2)) | (value << 2));
		}

		public int Channel2
		{
			get => (GetUInt16(2) >> 4) & 1023;
			set => SetUInt16(2, (GetUInt16(2) & ~(1023 << 4)) | (value << 4));
		}

		public int Channel3
		{
			get => (this[3] >> 6) & 3;
			set => this[3] = (byte)((this[3] & ~(3 << 6)) | (value << 6));
		}

		public void MoveNext() => this.offset += 4;

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3}) (0b{4}, 0b{5}, 0b{6}, 0b{7})",
			this.Channel0, this.Channel1, this.Channel2, this.Channel3,
			PixelFormatter.ToBinString(this.Channel0, 10), PixelFormatter.ToBinString(this.Channel1, 10), PixelFormatter.ToBinString(this.Channel2, 10), PixelFormatter.ToBinString(this.Channel3, 2));
	}
}
