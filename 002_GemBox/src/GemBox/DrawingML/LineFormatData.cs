/*
 * Holds one set of DrawingML line settings as a freezable value object, where null on any setting
 * means it is not specified. Every property is exposed twice: as an instance property whose setter
 * routes through PdfObjectExtensions2.Assign with this object as owner, and as a static
 * getter/setter delegate pair, so code can read or write one setting through a uniform delegate
 * signature. Equality compares every stored setting by value. The freeze and clone overrides deal
 * only with the two reference-typed fields, dashes and fill.
 */
using System;
using System.Diagnostics;

namespace GemBox.DrawingML
{
	internal sealed partial class LineFormatData : FreezableObject, IEquatable<LineFormatData>
	{
		/// <summary>
		/// Static accessor pairs: each Func reads and each Action writes the matching instance
		/// property, so a write made through a delegate still goes through that property's Assign
		/// call.
		/// </summary>
		public static readonly Func<LineFormatData, Nullable<Int64>> WidthGet = data => data.Width;
		public static readonly Action<LineFormatData, Nullable<Int64>> WidthSet = (data, value) => data.Width = value;

		public static readonly Func<LineFormatData, Nullable<LineCapStyle>> CapTypeGet = data => data.CapType;
		public static readonly Action<LineFormatData, Nullable<LineCapStyle>> CapTypeSet = (data, value) => data.CapType = value;

		public static readonly Func<LineFormatData, Nullable<CompoundLineType>> CompoundTypeGet = data => data.CompoundType;
		public static readonly Action<LineFormatData, Nullable<CompoundLineType>> CompoundTypeSet = (data, value) => data.CompoundType = value;

		public static readonly Func<LineFormatData, Nullable<PenAlignmentKind>> PenAlignmentGet = data => data.PenAlignment;
		public static readonly Action<LineFormatData, Nullable<PenAlignmentKind>> PenAlignmentSet = (data, value) => data.PenAlignment = value;

		public static readonly Func<LineFormatData, Nullable<LineDashType>> DashTypeGet = data => data.DashType;
		public static readonly Action<LineFormatData, Nullable<LineDashType>> DashTypeSet = (data, value) => data.DashType = value;

		public static readonly Func<LineFormatData, Nullable<LineJoin4>> JoinTypeGet = data => data.JoinType;
		public static readonly Action<LineFormatData, Nullable<LineJoin4>> JoinTypeSet = (data, value) => data.JoinType = value;

		public static readonly Func<LineFormatData, Nullable<double>> MiterJoinLimitGet = data => data.MiterJoinLimit;
		public static readonly Action<LineFormatData, Nullable<double>> MiterJoinLimitSet = (data, value) => data.MiterJoinLimit = value;

		/// <summary>
		/// Both arrow ends share the same FontCacheKey-based type, so the begin and end accessors
		/// are grouped as pairs here rather than interleaved.
		/// </summary>
		public static readonly Func<LineFormatData, Nullable<FontCacheKey>> BeginArrowGet = data => data.BeginArrow;
		public static readonly Func<LineFormatData, Nullable<FontCacheKey>> EndArrowGet = data => data.EndArrow;
		public static readonly Action<LineFormatData, Nullable<FontCacheKey>> BeginArrowSet = (data, value) => data.BeginArrow = value;
		public static readonly Action<LineFormatData, Nullable<FontCacheKey>> EndArrowSet = (data, value) => data.EndArrow = value;

		/// <summary>
		/// The fill is any FillStyleBase subtype (solid, pattern, picture) and is the only accessor
		/// pair whose value is a mutable reference object.
		/// </summary>
		public static readonly Func<LineFormatData, FillStyleBase> FillGet = data => data.Fill;
		public static readonly Action<LineFormatData, FillStyleBase> FillSet = (data, value) => data.Fill = value;


		/// <summary>
		/// Backing fields are hidden from debugger windows so that only the properties are shown
		/// when inspecting an instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<Int64> width;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<LineCapStyle> capType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<CompoundLineType> compoundType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<PenAlignmentKind> penAlignment;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<LineDashType> dashType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<LineJoin4> joinType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<double> miterJoinLimit;
		/// <summary>
		/// Arrow fields are nullable structs, so they are copied by value and take no part in
		/// freezing or cloning.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<FontCacheKey> beginArrow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<FontCacheKey> endArrow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FillStyleBase fill;


		public Nullable<Int64> Width
		{
			get { return width; }
			// The setter does not write the field itself but hands it by ref to Assign together
			// with the owning object.
			set { PdfObjectExtensions2.Assign(this, ref width, value); }
		}

		public Nullable<LineCapStyle> CapType
		{
			get { return capType; }
			set { PdfObjectExtensions2.Assign(this, ref capType, value); }
		}

		public Nullable<CompoundLineType> CompoundType
		{
			get { return compoundType; }
			set { PdfObjectExtensions2.Assign(this, ref compoundType, value); }
		}

		public Nullable<PenAlignmentKind> PenAlignment
		{
			get { return penAlignment; }
			set { PdfObjectExtensions2.Assign(this, ref penAlignment, value); }
		}

		public Nullable<LineDashType> DashType
		{
			get { return dashType; }
			set { PdfObjectExtensions2.Assign(this, ref dashType, value); }
		}

		/// <summary>
		/// Dashes is the one collection-typed setting; it is frozen and cloned together with this
		/// object and compared with EqualsSafe rather than ==.
		/// </summary>
		public DashCollection<PageSize> Dashes
		{
			get { return dashes; }
			set { PdfObjectExtensions2.Assign(this, ref dashes, value); }
		}

		public Nullable<LineJoin4> JoinType
		{
			get { return joinType; }
			set { PdfObjectExtensions2.Assign(this, ref joinType, value); }
		}

		public Nullable<double> MiterJoinLimit
		{
			get { return miterJoinLimit; }
			set { PdfObjectExtensions2.Assign(this, ref miterJoinLimit, value); }
		}

		public Nullable<FontCacheKey> BeginArrow
		{
			get { return beginArrow; }
			set { PdfObjectExtensions2.Assign(this, ref beginArrow, value); }
		}

		public Nullable<FontCacheKey> EndArrow
		{
			get { return endArrow; }
			set { PdfObjectExtensions2.Assign(this, ref endArrow, value); }
		}

		/// <summary>
		/// Fill holds a nested FillStyleBase object, which is frozen and cloned along with this
		/// one.
		/// </summary>
		public FillStyleBase Fill
		{
			get { return fill; }
			set { PdfObjectExtensions2.Assign(this, ref fill, value); }
		}


		/// <summary>
		/// A non-LineFormatData argument (or null) becomes null through the as cast, so the typed
		/// overload returns false.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as LineFormatData);
		}

		/// <summary>
		/// Same reference short-circuits to true. The nullable == operators are lifted: null equals
		/// null, and null never equals a value. The miter limit first requires matching HasValue,
		/// so .Value is only read when both sides have one, and those values go through
		/// Comparisons.IsEqual rather than ==. The reference fields dashes and fill use EqualsSafe.
		/// Example: two lines that differ only in MiterJoinLimit, one null and one 8.0, fail at the
		/// HasValue test.
		/// </summary>
		public bool Equals(LineFormatData other)
		{
			return (object) this == (object) other || (
				other != null &&
				this.width == other.width &&
				this.capType == other.capType &&
				this.compoundType == other.compoundType &&
				this.penAlignment == other.penAlignment &&
				this.dashType == other.dashType && EqualityExtensions.EqualsSafe(this.dashes, other.dashes) &&
				this.joinType == other.joinType &&
				this.miterJoinLimit.HasValue == other.miterJoinLimit.HasValue &&
				(!this.miterJoinLimit.HasValue || Comparisons.IsEqual(this.miterJoinLimit.Value, other.miterJoinLimit.Value)) &&
				this.beginArrow == other.beginArrow &&
				this.endArrow == other.endArrow && EqualityExtensions.EqualsSafe(this.fill, other.fill));
		}

		/// <summary>
		/// Adds one hash per stored field in the same order Equals compares them. An unset Nullable
		/// contributes 0, and the reference fields use GetSafeHashCode.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = new HashCodeBuilder();

			hashCode.Add(this.width.GetHashCode());
			hashCode.Add(this.capType.GetHashCode());
			hashCode.Add(this.compoundType.GetHashCode());
			hashCode.Add(this.penAlignment.GetHashCode());
			hashCode.Add(this.dashType.GetHashCode());
			hashCode.Add(EqualityExtensions.GetSafeHashCode(this.dashes));
			hashCode.Add(this.joinType.GetHashCode());
			hashCode.Add(this.miterJoinLimit.GetHashCode());
			hashCode.Add(this.beginArrow.GetHashCode());
			hashCode.Add(this.endArrow.GetHashCode());
			hashCode.Add(EqualityExtensions.GetSafeHashCode(this.fill));

			return (int)hashCode;
		}


		/// <summary>
		/// Only dashes and fill are reference-typed and mutable; every other field is a nullable
		/// struct held by value, so nothing else needs freezing.
		/// </summary>
		protected override void FreezeMutableFields(object context)
		{
			FreezeMutableField(ref this.dashes, context);
			FreezeMutableField(ref this.fill, context);
		}

		/// <summary>
		/// Mirrors FreezeMutableFields: the same two reference fields are the ones processed when
		/// the object is cloned.
		/// </summary>
		protected override void CloneMutableFields()
		{
			CloneMutableField(ref this.dashes);
			CloneMutableField(ref this.fill);
		}
	}
}
