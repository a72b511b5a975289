/*
 * Holds line formatting and pattern fill settings as freezable data objects, plus an attribute
 * that attaches color metadata to fields. Each data class keeps nullable fields behind properties,
 * and every write goes through PropertyHelper.SetValue. A static getter and setter delegate per
 * property lets other code read or write any property through one generic signature. Equality
 * compares the objects field by field, and hash codes combine one slot per field, using zero for
 * null. LineFormatData passes its two reference-type children to the FreezableBase freeze and
 * clone hooks.
 */
using System;
using System.Diagnostics;

namespace GemBox.Presentation
{
	#region ColorDescriptionAttribute

	/// <summary>
	/// Can be placed only on fields, at most once per field, and is not inherited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	sealed class ColorDescriptionAttribute : Attribute
	{
		/// <summary>
		/// Takes the display name, the packed ARGB value and the color kind as positional
		/// arguments.
		/// </summary>
		public ColorDescriptionAttribute(string name, uint argb, ColorKind colorType)
		{
			this.Name = name;
			this.Argb = argb;
			this.ColorType = colorType;
		}

		public string Name { get; }
		public uint Argb { get; }
		public ColorKind ColorType { get; }

		/// <summary>
		/// This is the only settable property, so attribute usages can supply it as a named
		/// argument; when they omit it, it stays null.
		/// </summary>
		public string SystemName { get; set; }
	}
	#endregion

	#region LineFormatData

	/// <summary>
	/// Every scalar setting is nullable, so an unset value stays null and counts as a separate
	/// state in equality and hashing.
	/// </summary>
	sealed class LineFormatData : FreezableBase, IEquatable<LineFormatData>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Length? width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LineCapType? capType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LineCompoundType? compoundType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LinePenAlignment? penAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LineDashType? dashType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private FreezableList<DashSegment> dashes;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LineJoinType? joinType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private double? miterJoinLimit;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LineArrow? beginArrow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private LineArrow? endArrow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private FillDataBase fill;

		public LineFormatData() { }
		/// <summary>
		/// Each pair of getter and setter delegates calls the matching property, so writes made
		/// through a delegate still pass through PropertyHelper.SetValue.
		/// </summary>
		public static readonly Func<LineFormatData, Length?> WidthGet = wv => wv.Width;
		public static readonly Action<LineFormatData, Length?> WidthSet = (wv, v) => wv.Width = v;
		public static readonly Func<LineFormatData, LineCapType?> CapTypeGet = wv => wv.CapType;
		public static readonly Action<LineFormatData, LineCapType?> CapTypeSet = (wv, v) => wv.CapType = v;
		public static readonly Func<LineFormatData, LineCompoundType?> CompoundTypeGet = wv => wv.CompoundType;
		public static readonly Action<LineFormatData, LineCompoundType?> CompoundTypeSet = (wv, v) => wv.CompoundType = v;
		public static readonly Func<LineFormatData, LinePenAlignment?> PenAlignmentGet = wv => wv.PenAlignment;
		public static readonly Action<LineFormatData, LinePenAlignment?> PenAlignmentSet = (wv, v) => wv.PenAlignment = v;
		public static readonly Func<LineFormatData, LineDashType?> DashTypeGet = wv => wv.DashType;
		public static readonly Action<LineFormatData, LineDashType?> DashTypeSet = (wv, v) => wv.DashType = v;
		public static readonly Func<LineFormatData, FreezableList<DashSegment>> DashesGet = wv => wv.Dashes;
		public static readonly Action<LineFormatData, FreezableList<DashSegment>> DashesSet = (wv, v) => wv.Dashes = v;
		public static readonly Func<LineFormatData, LineJoinType?> JoinTypeGet = wv => wv.JoinType;
		public static readonly Action<LineFormatData, LineJoinType?> JoinTypeSet = (wv, v) => wv.JoinType = v;
		public static readonly Func<LineFormatData, double?> MiterJoinLimitGet = wv => wv.MiterJoinLimit;
		public static readonly Action<LineFormatData, double?> MiterJoinLimitSet = (wv, v) => wv.MiterJoinLimit = v;
		/// <summary>
		/// The begin and end arrow getters are declared before their setters; the order makes no
		/// difference.
		/// </summary>
		public static readonly Func<LineFormatData, LineArrow?> BeginArrowGet = wv => wv.BeginArrow;
		public static readonly Func<LineFormatData, LineArrow?> EndArrowGet = wv => wv.EndArrow;
		public static readonly Action<LineFormatData, LineArrow?> BeginArrowSet = (wv, v) => wv.BeginArrow = v;
		public static readonly Action<LineFormatData, LineArrow?> EndArrowSet = (wv, v) => wv.EndArrow = v;
		public static readonly Func<LineFormatData, FillDataBase> FillGet = wv => wv.Fill;
		public static readonly Action<LineFormatData, FillDataBase> FillSet = (wv, v) => wv.Fill = v;

		/// <summary>
		/// The properties are thin wrappers, and the change logic lives in PropertyHelper.SetValue.
		/// </summary>
		public Length? Width { get => this.width; set => PropertyHelper.SetValue(this, ref this.width, value); }
		public LineCapType? CapType { get => this.capType; set => PropertyHelper.SetValue(this, ref this.capType, value); }
		public LineCompoundType? CompoundType { get => this.compoundType; set => PropertyHelper.SetValue(this, ref this.compoundType, value); }
		public LinePenAlignment? PenAlignment { get => this.penAlignment; set => PropertyHelper.SetValue(this, ref this.penAlignment, value); }
		public LineDashType? DashType { get => this.dashType; set => PropertyHelper.SetValue(this, ref this.dashType, value); }
		public FreezableList<DashSegment> Dashes { get => this.dashes; set => PropertyHelper.SetValue(this, ref this.dashes, value); }
		public LineJoinType? JoinType { get => this.joinType; set => PropertyHelper.SetValue(this, ref this.joinType, value); }
		public double? MiterJoinLimit { get => this.miterJoinLimit; set => PropertyHelper.SetValue(this, ref this.miterJoinLimit, value); }
		public LineArrow? BeginArrow { get => this.beginArrow; set => PropertyHelper.SetValue(this, ref this.beginArrow, value); }
		public LineArrow? EndArrow { get => this.endArrow; set => PropertyHelper.SetValue(this, ref this.endArrow, value); }
		public FillDataBase Fill { get => this.fill; set => PropertyHelper.SetValue(this, ref this.fill, value); }

		/// <inheritdoc />
		public override bool Equals(object other) => this.Equals(other as LineFormatData);

		/// <summary>
		/// A reference match returns early, and a null argument, including a non-LineFormatData
		/// passed through Equals(object), returns false.
		/// </summary>
		public bool Equals(LineFormatData other)
		{
			if (ReferenceEquals(this, other))
				return true;
			if (other is null)
				return false;

			// For the nullable value fields, == is lifted, so two nulls are equal and null against
			// a value is not; for example, width null vs null passes and null vs a set Length
			// fails.
			return this.width == other.width
				&& this.capType == other.capType
				&& this.compoundType == other.compoundType
				&& this.penAlignment == other.penAlignment
				&& this.dashType == other.dashType
				&& HashCombiner.AreEqual(this.dashes, other.dashes)
				&& this.joinType == other.joinType
				&& this.miterJoinLimit.HasValue == other.miterJoinLimit.HasValue
				&& (!this.miterJoinLimit.HasValue || HashCombiner.AreEqual(this.miterJoinLimit.Value, other.miterJoinLimit.Value))
				&& this.beginArrow == other.beginArrow
				&& this.endArrow == other.endArrow
				&& HashCombiner.AreEqual(this.fill, other.fill);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// The array has eleven slots, one for each field in declaration order, and a null
			// field contributes 0 before HashCombiner.Combine merges them.
			var hashes = new int[11];
			hashes[0] = this.width?.GetHashCode() ?? 0;
			hashes[1] = this.capType?.GetHashCode() ?? 0;
			hashes[2] = this.compoundType?.GetHashCode() ?? 0;
			hashes[3] = this.penAlignment?.GetHashCode() ?? 0;
			hashes[4] = this.dashType?.GetHashCode() ?? 0;
			hashes[5] = this.dashes?.GetHashCode() ?? 0;
			hashes[6] = this.joinType?.GetHashCode() ?? 0;
			hashes[7] = this.miterJoinLimit?.GetHashCode() ?? 0;
			hashes[8] = this.beginArrow?.GetHashCode() ?? 0;
			hashes[9] = this.endArrow?.GetHashCode() ?? 0;
			hashes[10] = this.fill?.GetHashCode() ?? 0;
			return HashCombiner.Combine(hashes);
		}

		/// <inheritdoc />
		protected override void FreezeMutableFields(object context)
		{
			// Freeze mutable child objects.
			this.FreezeChild(ref this.dashes, context);
			// Only dashes and fill are reference-type children; the other fields are nullable
			// value types, so they need no freeze step.
			this.FreezeChild(ref this.fill, context);
		}

		/// <inheritdoc />
		protected override void CloneMutableFields()
		{
			// As in freezing, only the dashes list and the fill go through the child hook, because
			// the remaining fields are value types.
			this.CloneMutableChild(ref this.dashes);
			this.CloneMutableChild(ref this.fill);
		}
	}
	#endregion

	#region PatternFillFormatData

	/// <summary>
	/// Describes a fill made from a pattern kind and a pair of foreground and background colors,
	/// and it reports FillType.Pattern as its fill kind.
	/// </summary>
	sealed class PatternFillFormatData : FillDataBase, IEquatable<PatternFillFormatData>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private PatternFillType? patternType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private ColorFormat foregroundColor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private ColorFormat backgroundColor;

		/// <summary>
		/// Starts with every field null; the pattern type and both colors are filled in later
		/// through the properties or the delegates.
		/// </summary>
		public PatternFillFormatData() { }
		public static readonly Func<PatternFillFormatData, PatternFillType?> PatternTypeGet = pv => pv.PatternType;
		public static readonly Action<PatternFillFormatData, PatternFillType?> PatternTypeSet = (pv, v) => pv.PatternType = v;
		/// <summary>
		/// The foreground and background getters are declared before their setters; the order makes
		/// no difference.
		/// </summary>
		public static readonly Func<PatternFillFormatData, ColorFormat> ForegroundColorGet = pv => pv.ForegroundColor;
		public static readonly Func<PatternFillFormatData, ColorFormat> BackgroundColorGet = pv => pv.BackgroundColor;
		public static readonly Action<PatternFillFormatData, ColorFormat> ForegroundColorSet = (pv, v) => pv.ForegroundColor = v;
		public static readonly Action<PatternFillFormatData, ColorFormat> BackgroundColorSet = (pv, v) => pv.BackgroundColor = v;

		/// <inheritdoc />
		public override FillType FillDataType => FillType.Pattern;

		public PatternFillType? PatternType { get => this.patternType; set => PropertyHelper.SetValue(this, ref this.patternType, value); }
		public ColorFormat ForegroundColor { get => this.foregroundColor; set => PropertyHelper.SetValue(this, ref this.foregroundColor, value); }
		public ColorFormat BackgroundColor { get => this.backgroundColor; set => PropertyHelper.SetValue(this, ref this.backgroundColor, value); }

		/// <inheritdoc />
		public override bool Equals(FillDataBase other) => this.Equals(other as PatternFillFormatData);

		/// <summary>
		/// The FillDataBase overload casts its argument to this type, so a fill of any other kind
		/// becomes null here and compares unequal.
		/// </summary>
		public bool Equals(PatternFillFormatData other)
		{
			if (ReferenceEquals(this, other))
				return true;
			if (other is null)
				return false;

			// The colors go through HashCombiner.AreEqual rather than ==, so two null colors are
			// equal and a null color against a set one is not.
			return this.patternType == other.patternType
				&& HashCombiner.AreEqual(this.foregroundColor, other.foregroundColor)
				&& HashCombiner.AreEqual(this.backgroundColor, other.backgroundColor);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Slot 0 mixes in the fill kind, so the hash carries the type, while Equals enforces
			// the type through its cast; the other three slots hold the fields, with 0 for null.
			var hashes = new int[4];
			hashes[0] = this.FillDataType.GetHashCode();
			hashes[1] = this.patternType?.GetHashCode() ?? 0;
			hashes[2] = this.foregroundColor?.GetHashCode() ?? 0;
			hashes[3] = this.backgroundColor?.GetHashCode() ?? 0;
			return HashCombiner.Combine(hashes);
		}
	}
	#endregion
}
