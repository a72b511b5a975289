/*
 * Holds a pen definition whose optional parts are present according to a LineProperties bit set,
 * and writes those parts to a binary stream. GetOffset and ReadFrom test the same flags in the
 * same order: each set bit adds either a fixed byte count or the nested part's own GetOffset, and
 * ReadFrom writes exactly those parts. The two methods must change together when a flag is added
 * or moved. The record is immutable after construction, and equality, hashing, Clone and
 * Deconstruct all cover every one of the fourteen stored values.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
#nullable enable

/// <summary>
/// Value-style record: two distinct instances whose stored values all match compare equal and hash
/// alike.
/// </summary>
internal sealed class PenRecord : IBinaryRecord, IEquatable<PenRecord> {

	/// <summary>
	/// Bit set that decides which of the other values take part in GetOffset and ReadFrom. A value
	/// whose bit is clear is still stored, compared and printed, but contributes no bytes.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly LineProperties flags;

	/// <summary>
	/// Counted as 24 bytes when the Transform bit is set, and written by its own WriteTo.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly TransformMatrix transform;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly LineCapType startCap;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly LineCapType endCap;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly LineJoinType join;

	/// <summary>
	/// Written as a single-precision float and counted as 4 bytes when the MiterLimit bit is set.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly float miterLimit;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly LineStyleType lineStyle;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DashedLineCapType dashCap;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly float dashOffset;

	/// <summary>
	/// May be null even when its flag bit is set; GetOffset then adds 0 and ReadFrom writes nothing
	/// for it.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DashedLineData? dashedLine;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Alignment2 nonCenter;

	/// <summary>
	/// Follows the same null rule as dashedLine, as do both custom cap parts below.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly CompoundLineData? compoundLine;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly CustomStartCapData? customStartCap;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly CustomEndCapData? customEndCap;

	/// <summary>
	/// Stores every argument as given, without checking it against flags. The caller is responsible
	/// for keeping the bits and the nested parts consistent.
	/// </summary>
	public PenRecord(LineProperties flags, TransformMatrix transform, LineCapType startCap, LineCapType endCap, LineJoinType join, float miterLimit, LineStyleType lineStyle, DashedLineCapType dashCap, float dashOffset, DashedLineData? dashedLine, Alignment2 nonCenter, CompoundLineData? compoundLine, CustomStartCapData? customStartCap, CustomEndCapData? customEndCap) {
		this.flags = flags;
		this.transform = transform;
		this.startCap = startCap;
		this.endCap = endCap;
		this.join = join;
		this.miterLimit = miterLimit;
		this.lineStyle = lineStyle;
		this.dashCap = dashCap;
		this.dashOffset = dashOffset;
		this.dashedLine = dashedLine;
		this.nonCenter = nonCenter;
		this.compoundLine = compoundLine;
		this.customStartCap = customStartCap;
		this.customEndCap = customEndCap;
	}

	/// <summary>
	/// Copy constructor used by Clone; it assigns each of the fourteen fields from other.
	/// </summary>
	protected PenRecord(PenRecord other) {
		flags = other.flags;
		transform = other.transform;
		startCap = other.startCap;
		endCap = other.endCap;
		join = other.join;
		miterLimit = other.miterLimit;
		lineStyle = other.lineStyle;
		dashCap = other.dashCap;
		dashOffset = other.dashOffset;
		dashedLine = other.dashedLine;
		nonCenter = other.nonCenter;
		compoundLine = other.compoundLine;
		customStartCap = other.customStartCap;
		customEndCap = other.customEndCap;
	}

	/// <summary>
	/// Always typeof(PenRecord). Because the class is sealed, the RecordType check in Equals holds
	/// for any two PenRecords, and its hash term is the same for every instance.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	protected Type RecordType => typeof(PenRecord);

		[System.Runtime.CompilerServices.SpecialName]
	public uint GetOffset() {
		var offset = 0u;
		if ((GetFlags() & LineProperties.Transform) != 0) {
			offset += 24u;
		}

		if ((GetFlags() & LineProperties.StartCap) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.EndCap) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.Join) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.MiterLimit) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.LineStyle) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.DashedLineCap) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.DashedLineOffset) != 0) {
			offset += 4u;
		}

		// Nested parts report their own length, and a null part counts as 0.
		if ((GetFlags() & LineProperties.DashedLine) != 0) {
			offset += GetDashedLine()?.GetOffset() ?? 0u;
		}

		if ((GetFlags() & LineProperties.NonCenter) != 0) {
			offset += 4u;
		}

		if ((GetFlags() & LineProperties.CompoundLine) != 0) {
			offset += GetCompoundLine()?.GetOffset() ?? 0u;
		}

		if ((GetFlags() & LineProperties.CustomStartCap) != 0) {
			offset += GetCustomStartCap()?.GetOffset() ?? 0u;
		}

		if ((GetFlags() & LineProperties.CustomEndCap) != 0) {
			offset += GetCustomEndCap()?.GetOffset() ?? 0u;
		}

		return offset;
	}

	public LineProperties GetFlags() => flags;

	public TransformMatrix GetTransform() => transform;

	public LineCapType GetStartCap() => startCap;

	public LineCapType GetEndCap() => endCap;

	public LineJoinType GetJoin() => join;

	public float GetMiterLimit() => miterLimit;

	public LineStyleType GetLineStyle() => lineStyle;

	public DashedLineCapType GetDashCap() => dashCap;

	public float GetDashOffset() => dashOffset;

	public DashedLineData? GetDashedLine() => dashedLine;

	public Alignment2 GetNonCenter() => nonCenter;

	public CompoundLineData? GetCompoundLine() => compoundLine;

	public CustomStartCapData? GetCustomStartCap() => customStartCap;

	public CustomEndCapData? GetCustomEndCap() => customEndCap;

	public void Load(RecordBase record) {
		}

	/// <summary>
	/// Writes to stream each part whose flag bit is set, in the same order GetOffset counts them.
	/// Parts with a clear bit are skipped entirely, so the number of bytes written depends only on
	/// flags and the nested parts.
	/// </summary>
	public void ReadFrom(Stream stream) {
		if ((GetFlags() & LineProperties.Transform) != 0) {
			GetTransform().WriteTo(stream);
		}

		if ((GetFlags() & LineProperties.StartCap) != 0) {
			BinaryIO.WriteEnum<LineCapType>(stream, GetStartCap());
		}

		if ((GetFlags() & LineProperties.EndCap) != 0) {
			BinaryIO.WriteEnum<LineCapType>(stream, GetEndCap());
		}

		if ((GetFlags() & LineProperties.Join) != 0) {
			BinaryIO.WriteEnum<LineJoinType>(stream, GetJoin());
		}

		if ((GetFlags() & LineProperties.MiterLimit) != 0) {
			BinaryIO.WriteSingle(stream, GetMiterLimit());
		}

		if ((GetFlags() & LineProperties.LineStyle) != 0) {
			BinaryIO.WriteEnum<LineStyleType>(stream, GetLineStyle());
		}

		if ((GetFlags() & LineProperties.DashedLineCap) != 0) {
			BinaryIO.WriteEnum<DashedLineCapType>(stream, GetDashCap());
		}

		if ((GetFlags() & LineProperties.DashedLineOffset) != 0) {
			BinaryIO.WriteSingle(stream, GetDashOffset());
		}

		// The nested part serializes itself through its own ReadFrom. The null-conditional skips
		// an absent part, matching the 0 that GetOffset adds for it.
		if ((GetFlags() & LineProperties.DashedLine) != 0) {
			GetDashedLine()?.ReadFrom(stream);
		}

		if ((GetFlags() & LineProperties.NonCenter) != 0) {
			BinaryIO.WriteEnum<Alignment2>(stream, GetNonCenter());
		}

		if ((GetFlags() & LineProperties.CompoundLine) != 0) {
			GetCompoundLine()?.ReadFrom(stream);
		}

		if ((GetFlags() & LineProperties.CustomStartCap) != 0) {
			GetCustomStartCap()?.ReadFrom(stream);
		}

		if ((GetFlags() & LineProperties.CustomEndCap) != 0) {
			GetCustomEndCap()?.ReadFrom(stream);
		}
	}

	/// <summary>
	/// AppendFields always returns true, so a space is always added before the closing brace.
	/// </summary>
	public override string ToString() {
			var item = new System.Text.StringBuilder("EmrExtCreatePenRecord: {");
		item.Append(", Type: ");
		if (this.AppendFields(item)) {
					item.Append(' ');
				}

		item.Append('}');
		return item.ToString();
		}

	/// <summary>
	/// EnsureSufficientExecutionStack throws InsufficientExecutionStackException when the stack is
	/// nearly exhausted, before the nested ToString calls below run. Nested parts go through
	/// Append(object), which uses their ToString and appends nothing for null. GetOffset is
	/// recomputed on each call.
	/// </summary>
	protected  bool AppendFields(System.Text.StringBuilder stringBuilder) {
		RuntimeHelpers.EnsureSufficientExecutionStack();
		stringBuilder.Append($"{nameof(GetOffset)}: ");
		stringBuilder.Append(GetOffset().ToString());
		stringBuilder.Append($", {nameof(GetFlags)}: ");
		stringBuilder.Append(GetFlags().ToString());
		stringBuilder.Append($", {nameof(GetTransform)}: ");
		stringBuilder.Append(GetTransform());
		stringBuilder.Append($", {nameof(GetStartCap)}: ");
		stringBuilder.Append(GetStartCap().ToString());
		stringBuilder.Append($", {nameof(GetEndCap)}: ");
		stringBuilder.Append(GetEndCap().ToString());
		stringBuilder.Append($", {nameof(GetJoin)}: ");
		stringBuilder.Append(GetJoin().ToString());
		stringBuilder.Append($", {nameof(GetMiterLimit)}: ");
		stringBuilder.Append(GetMiterLimit().ToString());
		stringBuilder.Append($", {nameof(GetLineStyle)}: ");
		stringBuilder.Append(GetLineStyle().ToString());
		stringBuilder.Append($", {nameof(GetDashCap)}: ");
		stringBuilder.Append(GetDashCap().ToString());
		stringBuilder.Append($", {nameof(GetDashOffset)}: ");
		stringBuilder.Append(GetDashOffset().ToString());
		stringBuilder.Append($", {nameof(GetDashedLine)}: ");
		stringBuilder.Append(GetDashedLine());
		stringBuilder.Append($", {nameof(GetNonCenter)}: ");
		stringBuilder.Append(GetNonCenter().ToString());
		stringBuilder.Append($", {nameof(GetCompoundLine)}: ");
		stringBuilder.Append(GetCompoundLine());
		stringBuilder.Append($", {nameof(GetCustomStartCap)}: ");
		stringBuilder.Append(GetCustomStartCap());
		stringBuilder.Append($", {nameof(GetCustomEndCap)}: ");
		stringBuilder.Append(GetCustomEndCap());
		return true;
	}

	public static bool operator !=(PenRecord? left, PenRecord? right) => !(left == right);

	/// <summary>
	/// ReferenceEquals settles both the same-instance and the both-null cases. A null left with a
	/// non-null right is unequal; otherwise the typed Equals handles a null right.
	/// </summary>
	public static bool operator ==(PenRecord? left, PenRecord? right) {
		if (ReferenceEquals(left, right))
			return true;

		if (left is null)
			return false;

		return left.Equals(right);
	}

	/// <summary>
	/// Folds the record type and all fourteen fields in declaration order with the multiplier
	/// -1521134295. A null nested part hashes as 0 through the default comparer. The products
	/// overflow int and, in the default unchecked context, wrap instead of throwing.
	/// </summary>
	public override int GetHashCode() => (((((((((((((EqualityComparer<Type>.Default.GetHashCode(this.RecordType) * -1521134295 + EqualityComparer<LineProperties>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<TransformMatrix>.Default.GetHashCode(transform)) * -1521134295 + EqualityComparer<LineCapType>.Default.GetHashCode(startCap)) * -1521134295 + EqualityComparer<LineCapType>.Default.GetHashCode(endCap)) * -1521134295 + EqualityComparer<LineJoinType>.Default.GetHashCode(join)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(miterLimit)) * -1521134295 + EqualityComparer<LineStyleType>.Default.GetHashCode(lineStyle)) * -1521134295 + EqualityComparer<DashedLineCapType>.Default.GetHashCode(dashCap)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(dashOffset)) * -1521134295 + EqualityComparer<DashedLineData?>.Default.GetHashCode(dashedLine!)) * -1521134295 + EqualityComparer<Alignment2>.Default.GetHashCode(nonCenter)) * -1521134295 + EqualityComparer<CompoundLineData?>.Default.GetHashCode(compoundLine!)) * -1521134295 + EqualityComparer<CustomStartCapData?>.Default.GetHashCode(customStartCap!)) * -1521134295 + EqualityComparer<CustomEndCapData?>.Default.GetHashCode(customEndCap!);

	/// <summary>
	/// Any object that is not a PenRecord becomes null through as, and the typed Equals treats that
	/// as unequal.
	/// </summary>
	public override bool Equals(object? obj) => this.Equals(obj as PenRecord);

	/// <summary>
	/// Floats are compared with float.Equals through the default comparer, so two NaN miter limits
	/// or dash offsets count as equal, unlike the == operator on floats. Nested parts use their own
	/// Equals.
	/// </summary>
	public bool Equals(PenRecord? other) => ReferenceEquals(this, other) || (other is not null && this.RecordType == other.RecordType && EqualityComparer<LineProperties>.Default.Equals(flags, other.flags) && EqualityComparer<TransformMatrix>.Default.Equals(transform, other.transform) && EqualityComparer<LineCapType>.Default.Equals(startCap, other.startCap) && EqualityComparer<LineCapType>.Default.Equals(endCap, other.endCap) && EqualityComparer<LineJoinType>.Default.Equals(join, other.join) && EqualityComparer<float>.Default.Equals(miterLimit, other.miterLimit) && EqualityComparer<LineStyleType>.Default.Equals(lineStyle, other.lineStyle) && EqualityComparer<DashedLineCapType>.Default.Equals(dashCap, other.dashCap) && EqualityComparer<float>.Default.Equals(dashOffset, other.dashOffset) && EqualityComparer<DashedLineData?>.Default.Equals(dashedLine, other.dashedLine) && EqualityComparer<Alignment2>.Default.Equals(nonCenter, other.nonCenter) && EqualityComparer<CompoundLineData?>.Default.Equals(compoundLine, other.compoundLine) && EqualityComparer<CustomStartCapData?>.Default.Equals(customStartCap, other.customStartCap) && EqualityComparer<CustomEndCapData?>.Default.Equals(customEndCap, other.customEndCap));

	/// <summary>
	/// Returns a new instance built by the copy constructor; it compares equal to this one.
	/// </summary>
	public PenRecord Clone() => new PenRecord(this);

		/// <summary>
		/// Lets callers unpack all fourteen values in constructor order with tuple syntax, such as
		/// var (flags, transform, startCap, ...) = pen.
		/// </summary>
		public void Deconstruct(out LineProperties flags, out TransformMatrix transform, out LineCapType startCap, out LineCapType endCap, out LineJoinType join, out float miterLimit, out LineStyleType lineStyle, out DashedLineCapType dashCap, out float dashOffset, out DashedLineData? dashedLine, out Alignment2 nonCenter, out CompoundLineData? compoundLine, out CustomStartCapData? customStartCap, out CustomEndCapData? customEndCap) {
			flags = GetFlags();
		transform = GetTransform();
		startCap = GetStartCap();
		endCap = GetEndCap();
		join = GetJoin();
		miterLimit = GetMiterLimit();
		lineStyle = GetLineStyle();
		dashCap = GetDashCap();
		dashOffset = GetDashOffset();
		dashedLine = GetDashedLine();
		nonCenter = GetNonCenter();
		compoundLine = GetCompoundLine();
		customStartCap = GetCustomStartCap();
		customEndCap = GetCustomEndCap();
		}
}
