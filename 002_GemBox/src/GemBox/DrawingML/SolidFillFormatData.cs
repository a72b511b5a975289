/*
 * Describes a solid fill as a single color. Equality compares only that color through EqualsSafe,
 * and the hash combines the fill kind with the color's hash.
 */
using System;
using System.Diagnostics;

namespace GemBox.DrawingML
{
	/// <summary>
	/// Represents the solid fill DrawingML formatting options.
	/// </summary>
	internal sealed class SolidFillFormatData : FillStyleBase, IEquatable<SolidFillFormatData>
	{
		public static readonly Func<SolidFillFormatData, ColorFormat2> ColorGet = data => data.Color;
		public static readonly Action<SolidFillFormatData, ColorFormat2> ColorSet = (data, value) => data.Color = value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorFormat2 color;


		/// <summary>
		/// Always reports Solid; GetHashCode combines it with the color.
		/// </summary>
		public override FillKind FillDataType
		{
			get
			{
				return FillKind.Solid;
			}
		}

		public ColorFormat2 Color
		{
			get { return color; }
			set { PdfObjectExtensions2.Assign(this, ref color, value); }
		}


		/// <summary>
		/// Non-solid fills cast to null and compare unequal.
		/// </summary>
		public override bool Equals(FillStyleBase other)
		{
			return this.Equals(other as SolidFillFormatData);
		}

		/// <summary>
		/// Same reference is equal at once; otherwise only the colors are compared, with
		/// EqualsSafe.
		/// </summary>
		public bool Equals(SolidFillFormatData other)
		{
			return (object) this == (object) other || (
				other != null &&
				EqualityExtensions.EqualsSafe(this.color, other.color));
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine((int)this.FillDataType, EqualityExtensions.GetSafeHashCode(this.color));
		}
	}
}
