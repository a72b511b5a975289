/*
 * Holds a pattern fill for a cell format: a pattern kind plus optional foreground and background
 * colors. Values are set one at a time through the property setters, which go through the base
 * SetValue, or in one step through SetSolid and Set, and are copied with Clone. Equality and
 * hashing use the same three fields, so fills that compare equal also hash alike.
 */
using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet.Styles
{
	internal sealed class PatternFillData : ItemFillData
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FillPatternStyle? patternType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorData? foregroundColor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorData? backgroundColor;

		public PatternFillData()
		{
		}

		/// <summary>
		/// Copies all three fields, so a clone starts out equal to its source under
		/// StructuralEquals.
		/// </summary>
		private PatternFillData(PatternFillData source)
		{
			this.patternType = source.patternType;
			this.foregroundColor = source.foregroundColor;
			this.backgroundColor = source.backgroundColor;
		}

		public override ItemFillType FillType
			=> ItemFillType.Pattern;

		public FillPatternStyle? PatternType
		{
			get => this.patternType;
			set => this.SetValue(ref this.patternType, value);
		}

		public ColorData? ForegroundColor
		{
			get => this.foregroundColor;
			set => this.SetValue(ref this.foregroundColor, value);
		}

		public ColorData? BackgroundColor
		{
			get => this.backgroundColor;
			set => this.SetValue(ref this.backgroundColor, value);
		}

		/// <summary>
		/// Only the pattern goes through the property setter; the foreground is written straight to
		/// its field and the background is left as it was, so a solid fill set over an earlier
		/// pattern keeps its old background.
		/// </summary>
		public void SetSolid(ColorData? color)
		{
			this.PatternType = FillPatternStyle.Solid;
			this.foregroundColor = color;
		}

		public void Set(FillPatternStyle? pattern, ColorData? foreground, ColorData? background)
		{
			this.PatternType = pattern;
			this.foregroundColor = foreground;
			this.backgroundColor = background;
		}

		public override ItemFillData Clone()
			=> new PatternFillData(this);

		/// <summary>
		/// A fill of another type casts to null here, so it never compares equal to a pattern fill.
		/// </summary>
		protected override bool StructuralEquals(ItemFillData other)
			=> this.StructuralEquals(other as PatternFillData);

		private bool StructuralEquals(PatternFillData? other) =>
			other != null
			&& this.patternType == other.patternType
			&& this.foregroundColor == other.foregroundColor
			&& this.backgroundColor == other.backgroundColor;

		protected override void AddHashCodes(ref HashCode hashCode)
		{
			hashCode.Add(this.patternType.GetHashCode());
			hashCode.Add(this.foregroundColor.GetHashCode());
			hashCode.Add(this.backgroundColor.GetHashCode());
		}

		public override string ToString() => RuntimeHelper.ToString(
			nameof(PatternType), this.patternType,
			nameof(ForegroundColor), this.foregroundColor,
			nameof(BackgroundColor), this.backgroundColor
		);
	}
}
