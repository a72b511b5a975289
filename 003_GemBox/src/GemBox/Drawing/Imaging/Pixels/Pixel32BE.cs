/*
 * A cursor over 32-bit samples stored big-endian, four bytes each, which can step forward or back
 * by one sample.
 */
using System.Globalization;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal struct Pixel32BE : IPixel
	{
		private readonly byte[] bytes;
		private int offset;

		internal Pixel32BE(byte[] bytes, int offset = 0)
		{
			this.bytes = bytes;
			this.offset = offset;
		}

		public int Channel
		{
			// The first byte lands in the sign bit, so bytes FF 00 00 00 read as -16777216; the
			// setter writes all four bytes of value.
			get => (this.bytes[this.offset] << 24) | (this.bytes[this.offset + 1] << 16) | (this.bytes[this.offset + 2] << 8) | this.bytes[this.offset + 3];
			set
			{
				this.bytes[this.offset] = (byte) (value >> 24);
				this.bytes[this.offset + 1] = (byte) (value >> 16);
				this.bytes[this.offset + 2] = (byte) (value >> 8);
				this.bytes[this.offset + 3] = (byte) value;
			}
		}

		public void MoveNext() => this.offset += 4;

		public void MovePrevious() => this.offset -= 4;

		/// <summary>
		/// The binary form lists the bytes from offset + 3 down to offset.
		/// </summary>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}) (0b{1})", this.Channel,
			PixelFormatter.ToBinString(this.bytes[this.offset + 3], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 2], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 1], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 0], 8));
	}
}
