/*
 * Gives access to single-precision samples stored four bytes apart, read and written through
 * BitConverter in the machine's byte order.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal struct Pixel32Float
	{
		/// <summary>
		/// Overlays a float and an int on the same four bytes so SingleToInt32Bits returns the
		/// float's raw bit pattern.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct SingleInt32Union
		{
			[FieldOffset(0)]
			public float Single;

			[FieldOffset(0)]
			public int Int32;
		}

		private static int SingleToInt32Bits(float value)
		{
			var converter = new SingleInt32Union();
			converter.Single = value;
			return converter.Int32;
		}

		private readonly byte[] bytes;
		private int offset;

		internal Pixel32Float(byte[] bytes, int offset)
		{
			this.bytes = bytes;
			this.offset = offset;
		}

		public float Channel
		{
			get => BitConverter.ToSingle(this.bytes, this.offset);
			set => BitConverter.TryWriteBytes(new Span<byte>(this.bytes, this.offset, 4), value);
		}

		public void MoveNext() => this.offset += 4;

		/// <summary>
		/// The binary form lists the bytes from offset + 3 down to offset; on a little-endian
		/// machine this puts the sign and exponent first.
		/// </summary>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}) (0b{1})", this.Channel,
			PixelFormatter.ToBinString(this.bytes[this.offset + 3], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 2], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 1], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset + 0], 8));
	}
}
