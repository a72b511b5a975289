/*
 * A cursor over 24-bit samples stored big-endian, three bytes each, which can step forward or back
 * by one sample.
 */
using System.Globalization;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal struct Pixel24BE : IPixel
	{
		private readonly byte[] bytes;
		private int offset;

		internal Pixel24BE(byte[] bytes, int offset = 0)
		{
			this.bytes = bytes;
			this.offset = offset;
		}

		public int Channel
		{
			// Bytes 0A 0B 0C read as 0x0A0B0C; the setter stores only the low 24 bits of value.
			get => (this.bytes[this.offset] << 16) | (this.bytes[this.offset + 1] << 8) | this.bytes[this.offset + 2];
			set
			{
				this.bytes[this.offset] = (byte) (value >> 16);
				this.bytes[this.offset + 1] = (byte) (value >> 8);
				this.bytes[this.offset + 2] = (byte) value;
			}
		}

		public void MoveNext() => this.offset += 3;

		public void MovePrevious() => this.offset -= 3;

		/// <summary>
		/// The binary form lists the byte at offset + 2 first and the byte at offset last.
		/// </summary>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}) (0b{1})", this.Channel,
			PixelFormatter.ToBinString(this.bytes[this.offset + 2], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 1], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 0], 8));
	}
}
