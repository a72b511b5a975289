/*
 * A cursor over 1-bit samples packed most significant bit first: bitOffset 7 is the top bit of the
 * byte at offset. Moving forward steps down to bit 0, then on to bit 7 of the next byte, and
 * moving back reverses this.
 */
using System.Globalization;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal struct Pixel1 : ISmallPixel
	{
		private readonly byte[] bytes;
		private int offset;
		private int bitOffset;

		internal Pixel1(byte[] bytes, int offset = 0, int bitOffset = 7)
		{
			this.bytes = bytes;
			this.offset = offset;
			this.bitOffset = bitOffset;
		}

		public int Channel
		{
			get => (this.bytes[this.offset] >> this.bitOffset) & 1;
			set
			{
				var bit = 1 << this.bitOffset;
				int num = this.bytes[this.offset] & ~bit;
				if (value != 0)
					num |= bit;

				this.bytes[this.offset] = (byte) num;
			}
		}

		/// <summary>
		/// Writes value into each remaining bit of the current byte up to the next byte boundary.
		/// At a boundary it writes nothing.
		/// </summary>
		public void Pad(int value = 0)
		{
			while (this.bitOffset != 7)
			{
				this.Channel = value;
				this.MoveNext();
			}
		}

		public void MoveNext()
		{
			if (this.bitOffset == 0)
			{
				this.offset++;
				this.bitOffset = 7;
			}
			else
			{
				this.bitOffset--;
			}
		}

		public void MovePrevious()
		{
			if (this.bitOffset == 7)
			{
				this.offset--;
				this.bitOffset = 0;
			}
			else
			{
				this.bitOffset++;
			}
		}

		public void MovePad()
		{
			if (this.bitOffset != 7)
			{
				this.offset++;
				this.bitOffset = 7;
			}
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0})", this.Channel);
	}
}
