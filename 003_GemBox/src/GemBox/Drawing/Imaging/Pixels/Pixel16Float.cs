/*
 * Gives access to half-precision samples stored two bytes apart in a byte array, reading and
 * writing them through BitConverter in the machine's byte order.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace GemBox.Drawing.Imaging.Pixels
{
	internal struct Pixel16Float
	{
		/// <summary>
		/// Overlays a Half and a ushort on the same two bytes so the helpers below reinterpret the
		/// bits without any numeric conversion.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct HalfUInt16Union
		{
			[FieldOffset(0)]
			public Half Half;

			[FieldOffset(0)]
			public ushort UInt16;
		}

		private static Half UInt16BitsToHalf(ushort value)
		{
			var converter = new HalfUInt16Union();
			converter.UInt16 = value;
			return converter.Half;
		}

		private static ushort HalfToUInt16Bits(Half value)
		{
			var converter = new HalfUInt16Union();
			converter.Half = value;
			return converter.UInt16;
		}

		private readonly byte[] bytes;
		private int offset;

		internal Pixel16Float(byte[] bytes, int offset)
		{
			this.bytes = bytes;
			this.offset = offset;
		}

		public Half Channel
		{
			get => BitConverter.ToHalf(this.bytes, this.offset);
			set => BitConverter.TryWriteBytes(new Span<byte>(this.bytes, this.offset, 2), value);
		}

		public void MoveNext() => this.offset += 2;

		/// <summary>
		/// The binary form shows the byte at offset + 1 first, then the byte at offset.
		/// </summary>
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}) (0b{1})", this.Channel,
			PixelFormatter.ToBinString(this.bytes[this.offset + 1], 8) + "_" + PixelFormatter.ToBinString(this.bytes[this.offset], 8));
	}
}
