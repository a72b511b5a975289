/*
 * Holds a non-empty array of curve segments that all share one entry length, as an element tagged
 * ResponseCurveSet16. Equality combines the base element's equality with the entry length and the
 * curves compared in order.
 */
using System;
using System.Linq;

internal sealed class CurveSet : ElementBase, IEquatable<CurveSet>
{
	#region Fields

	private readonly ushort entryLength;
	private readonly CurveSegment[] curves;

	#endregion

	#region Constructors

	public CurveSet(CurveSegment[] curves) : this(curves, CurveKind.Unknown)
	{
	}

	public CurveSet(CurveSegment[] curves, CurveKind kind) : base(IccTagType.ResponseCurveSet16, kind)
	{
		Guard2.RequireNotNull(curves, ResourceStrings.ResolveString(1898409198));
		Guard2.RequireTrue(curves.Length != 0, ResourceStrings.ResolveString(1898409198), ResourceStrings.ResolveString(1898409187));
		this.curves = curves;
		// The first curve sets entryLength; the check below then rejects any curve whose length
		// differs.
		this.entryLength = (ushort)curves[0].iks().Length;
		// HasMismatchedLength reads entryLength, so this check must run after that field is set.
		Guard2.RequireFalse(curves.Any(HasMismatchedLength), ResourceStrings.ResolveString(1898409198), ResourceStrings.ResolveString(1898409275));
	}

	#endregion

	public ushort GetEntryLength()
	{
		return entryLength;
	}

	public CurveSegment[] GetCurves()
	{
		return curves;
	}

	public override bool Equals(ElementBase other)
	{
		var curveSet = other as CurveSet;
		// Comparisons through the base type reach the typed overload; any other element type is
		// unequal.
		return curveSet != null && Equals(curveSet);
	}

	public bool Equals(CurveSet other)
	{
		if (other == null)
			return false;
		if (ReferenceEquals(this, other))
			return true;
		return base.Equals((ElementBase)other)
			&& GetEntryLength() == other.GetEntryLength()
			&& GetCurves().AsSpan().SequenceEqual((ReadOnlySpan<CurveSegment>)other.GetCurves());
	}

	public override bool Equals(object obj)
	{
		var curveSet = obj as CurveSet;
		return curveSet != null && Equals(curveSet);
	}

	public override int GetHashCode()
	{
		// The hash combines each curve, so equal sets that hold different arrays hash alike.
		var hash = new HashCode();
		hash.Add(ihc());
		hash.Add(GetEntryLength());
		foreach (var curve in GetCurves())
			hash.Add(curve);
		return hash.ToHashCode();
	}

	private bool HasMismatchedLength(CurveSegment curve)
	{
		return curve.iks().Length != GetEntryLength();
	}
}
