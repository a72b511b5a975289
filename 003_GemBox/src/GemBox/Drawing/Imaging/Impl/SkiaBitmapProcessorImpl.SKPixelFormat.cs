/*
 * Pairs a Skia color type with an alpha type in one immutable value, so the native pixel format
 * maps and the format comparison in WriteFrameNative treat the pair as a single key. Equals, ==
 * and != all compare both fields.
 */
using System;
using SkiaSharp;

namespace GemBox.Drawing.Imaging.Impl
{
	partial class SkiaBitmapProcessorImpl
	{
		#region Classes

		#region SKPixelFormat

		internal readonly struct SKPixelFormat : IEquatable<SKPixelFormat>
		{
			#region Fields

			public readonly SKColorType ColorType;
			public readonly SKAlphaType AlphaType;
			#endregion Fields

			#region Constructors

			public SKPixelFormat(SKColorType colorType, SKAlphaType alphaType)
			{
				this.ColorType = colorType;
				this.AlphaType = alphaType;
			}
			#endregion Constructors

			#region Object Members

			public override bool Equals(object obj) => obj is SKPixelFormat format && this.Equals(format);

			#endregion Object Members

			#region IEquatable<PixelFormat> Members

			public bool Equals(SKPixelFormat other) => this.ColorType == other.ColorType
														&& this.AlphaType == other.AlphaType;
			#endregion IEquatable<PixelFormat> Members

			#region Object Members - ToString

			/// <summary>
			/// Gives, for example, "Bgra8888 Premul".
			/// </summary>
			public override string ToString() => ColorType + " " + AlphaType;

			#endregion Object Members - ToString

			#region Object Members - GetHashCode

			/// <summary>
			/// XOR of the two enum hashes: equal values always hash alike, and colliding distinct
			/// pairs are still told apart by Equals.
			/// </summary>
			public override int GetHashCode() => this.ColorType.GetHashCode() ^ this.AlphaType.GetHashCode();

			#endregion Object Members - GetHashCode

			#region Operators

			public static bool operator ==(SKPixelFormat x, SKPixelFormat y) => x.ColorType == y.ColorType
																				&& x.AlphaType == y.AlphaType;

			public static bool operator !=(SKPixelFormat x, SKPixelFormat y) => x.ColorType != y.ColorType
																				|| x.AlphaType != y.AlphaType;
			#endregion Operators
		}
		#endregion SKPixelFormat

		#endregion Classes
	}
}
