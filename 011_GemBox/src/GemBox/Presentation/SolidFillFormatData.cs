/*
 * Holds a solid fill's single setting, its colour, written through SetAndNotifyIfDifferent and
 * exposed through static getter and setter delegates; equality and hashing cover the colour, and
 * hashing also covers the fill type.
 */
using System;

namespace GemBox.Presentation
{
	internal sealed class SolidFillFormatData : FillDataBase, IEquatable<SolidFillFormatData>
	{
		public override FillType FillDataType => FillType.Solid;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private ColorFormat color;
		public ColorFormat Color
		{
			get => this.color;
			set => this.SetAndNotifyIfDifferent(ref this.color, value);
		}
		public static readonly Func<SolidFillFormatData, ColorFormat> ColorGet = x => x.Color;
		public static readonly Action<SolidFillFormatData, ColorFormat> ColorSet = (x, y) => x.Color = y;

		public override bool Equals(FillDataBase other) => this.Equals(other as SolidFillFormatData);

		public bool Equals(SolidFillFormatData other)
		{
			// Equal for the same instance, or for another solid fill whose colour passes
			// HashCombiner.EqualsHelper; a null or non-solid fill is never equal.
			return ReferenceEquals(this, other)
				|| other != null
					&& HashCombiner.EqualsHelper(this.color, other.color);
		}

		public override int GetHashCode()
		{
			return HashCombiner.GetHashCodeHelper(new int[] {
				this.FillDataType.GetHashCode(),
				this.color?.GetHashCode() ?? 0 });
		}
	}
}
