/*
 * Describes a pattern fill as an optional pattern kind plus a foreground and a background color.
 * The pixel mask is computed on demand from the pattern kind rather than stored. Equality and
 * hashing cover only the three stored fields, and the hash also mixes in the fill kind. Setters
 * route through PdfObjectExtensions2.Assign, and static delegate pairs expose each property for
 * generic access.
 */
using System;
using System.Diagnostics;

namespace GemBox.DrawingML
{
	/// <summary>
	/// Represents the pattern fill DrawingML formatting options.
	/// </summary>
	internal sealed class PatternFillFormatData : FillStyleBase, IEquatable<PatternFillFormatData>
	{
		public static readonly Func<PatternFillFormatData, Nullable<PatternKind>> PatternTypeGet = data => data.PatternType;
		public static readonly Action<PatternFillFormatData, Nullable<PatternKind>> PatternTypeSet = (data, value) => data.PatternType = value;

		public static readonly Func<PatternFillFormatData, ColorFormat2> ForegroundColorGet = data => data.ForegroundColor;
		public static readonly Func<PatternFillFormatData, ColorFormat2> BackgroundColorGet = data => data.BackgroundColor;
		public static readonly Action<PatternFillFormatData, ColorFormat2> ForegroundColorSet = (data, value) => data.ForegroundColor = value;
		public static readonly Action<PatternFillFormatData, ColorFormat2> BackgroundColorSet = (data, value) => data.BackgroundColor = value;

		/// <summary>
		/// Only a getter exists here because Data is read-only and derived from PatternType.
		/// </summary>
		public static readonly Func<PatternFillFormatData, bool[,]> PatternDataGet = data => data.Data;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<PatternKind> patternType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorFormat2 foregroundColor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorFormat2 backgroundColor;


		/// <summary>
		/// Always reports Pattern; GetHashCode mixes this value in.
		/// </summary>
		public override FillKind FillDataType
		{
			get
			{
				return FillKind.Pattern;
			}
		}

		public Nullable<PatternKind> PatternType
		{
			get { return patternType; }
			set { PdfObjectExtensions2.Assign(this, ref patternType, value); }
		}

		public ColorFormat2 ForegroundColor
		{
			get { return foregroundColor; }
			set { PdfObjectExtensions2.Assign(this, ref foregroundColor, value); }
		}

		public ColorFormat2 BackgroundColor
		{
			get { return backgroundColor; }
			set { PdfObjectExtensions2.Assign(this, ref backgroundColor, value); }
		}

		/// <summary>
		/// Looked up from BoardMaskTables on every read using the current PatternType, so changing
		/// PatternType changes the mask with no stored state. It is not part of equality or
		/// hashing.
		/// </summary>
		public bool[,] Data
		{
			get { return BoardMaskTables.GetMask(PatternType); }
		}


		/// <summary>
		/// Lets FillStyleBase comparisons work across fill kinds: a solid or picture fill casts to
		/// null here and compares unequal.
		/// </summary>
		public override bool Equals(FillStyleBase other)
		{
			return this.Equals(other as PatternFillFormatData);
		}

		/// <summary>
		/// Same reference is equal at once. Pattern kinds compare with lifted ==, and the two
		/// colors use EqualsSafe.
		/// </summary>
		public bool Equals(PatternFillFormatData other)
		{
			return (object) this == (object) other || (
				other != null &&
				this.patternType == other.patternType &&
				EqualityExtensions.EqualsSafe(this.foregroundColor, other.foregroundColor) &&
				EqualityExtensions.EqualsSafe(this.backgroundColor, other.backgroundColor));
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(
				(int)this.FillDataType, this.patternType.GetHashCode(),
				EqualityExtensions.GetSafeHashCode(this.foregroundColor), EqualityExtensions.GetSafeHashCode(this.backgroundColor));
		}
	}
}
