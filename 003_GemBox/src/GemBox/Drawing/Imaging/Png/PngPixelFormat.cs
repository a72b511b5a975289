/*
 * Pairs a PNG color type with a bit depth and derives the pixel layout from them: samples per
 * pixel come from a table indexed by the color type's byte value, and bits per pixel is samples
 * times depth. Two flag tests on the color type report palette use and alpha. Equality, hashing
 * and the operators all compare both fields, so the struct can be a dictionary key.
 */
using System;
using System.Diagnostics;

namespace GemBox.Drawing.Imaging.Png
{
	internal readonly struct PngPixelFormat : IEquatable<PngPixelFormat>
	{
		public readonly PngColorType ColorType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly int[] colorCounts = { 1, 0, 3, 1, 2, 0, 4 };

		public readonly Int32 BitDepth;

		public PngPixelFormat(PngColorType colorType, int bitDepth)
		{
			this.ColorType = colorType;
			this.BitDepth = bitDepth;
		}

		/// <summary>
		/// Gives the same result as the other constructor; only the argument order differs.
		/// </summary>
		public PngPixelFormat(int bitDepth, PngColorType colorType)
		{
			this.ColorType = colorType;
			this.BitDepth = bitDepth;
		}

		public int Colors => colorCounts[(byte)this.ColorType];

		/// <summary>
		/// For example, a color type whose table entry is 3 at bit depth 16 gives 48 bits per
		/// pixel.
		/// </summary>
		public int BitsPerPixel => this.Colors * this.BitDepth;

		/// <summary>
		/// Tests a single flag bit, so any color type that has this bit set counts as palettized.
		/// </summary>
		public Boolean IsPalettized => (this.ColorType & PngColorType.Palettized) != 0;

		/// <summary>
		/// Gets a value indicating whether <see cref="PngPixelFormat"/> has transparency component.
		/// </summary>
		public Boolean HasAlpha => (this.ColorType & PngColorType.GreyscaleWithAlpha) != 0;

		public override Boolean Equals(Object obj) =>
			obj is PngPixelFormat other && this.Equals(other);

		public Boolean Equals(PngPixelFormat other) =>
			this.ColorType == other.ColorType && this.BitDepth == other.BitDepth;

		/// <summary>
		/// Combines both fields that Equals compares, so equal values always hash alike.
		/// </summary>
		public override Int32 GetHashCode() =>
			this.ColorType.GetHashCode() ^ this.BitDepth.GetHashCode();

		public override string ToString() =>
			this.ColorType.ToString() + ' ' + this.BitDepth.ToString();

		public static Boolean operator ==(PngPixelFormat x, PngPixelFormat y) =>
			x.ColorType == y.ColorType && x.BitDepth == y.BitDepth;

		public static Boolean operator !=(PngPixelFormat x, PngPixelFormat y) =>
			x.ColorType != y.ColorType || x.BitDepth != y.BitDepth;
	}
}
