/*
 * Immutable measurement curve set that holds an origin, a 3D offset, an alignment, a float weight
 * and a mode, and passes CurveKind.Measurement and a status to CurveSetBase. Equality first checks
 * the base state and then compares each of the five fields. The hash code combines agoa() with the
 * same five fields, so items that compare equal also hash equally.
 */
using System;
using System.Diagnostics;

#pragma warning disable 1591

internal sealed class DimensionItem(ap origin, System.Numerics.Vector3 offset, ghq alignment, float weight, dbg mode, FixedDataKind status) : CurveSetBase(CurveKind.Measurement, status), IEquatable<DimensionItem>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ap origin = origin;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Vector3 offset = offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ghq alignment = alignment;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float weight = weight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly dbg mode = mode;

	/// <summary>
	/// Records the status as FixedDataKind.Unknown.
	/// </summary>
	public DimensionItem(ap origin, System.Numerics.Vector3 offset, ghq alignment, float weight, dbg mode) : this(origin, offset, alignment, weight, mode, FixedDataKind.Unknown)
	{
	}

	public ap GetOrigin() => origin;

	public System.Numerics.Vector3 GetOffset() => offset;

	public ghq GetAlignment() => alignment;

	public float GetWeight() => weight;

	public dbg GetMode() => mode;

	/// <summary>
	/// A CurveSetBase of any other concrete type never equals a DimensionItem.
	/// </summary>
	public override bool Equals(CurveSetBase other) =>
		other is DimensionItem item && Equals(item);

	public bool Equals(DimensionItem other)
	{
		if (other is null)
			return false;
		if (ReferenceEquals(this, other))
			return true;

		// Weight is compared with float.Equals rather than ==, so two NaN weights compare equal,
		// which matches how they hash.
		return base.Equals(other) 
            && GetOrigin() == other.GetOrigin() 
            && GetOffset().Equals(other.GetOffset()) 
            && GetAlignment() == other.GetAlignment() 
            && GetWeight().Equals(other.GetWeight()) 
            && GetMode() == other.GetMode();
	}

	public override bool Equals(object obj) =>
		obj is DimensionItem item && Equals(item);

	public override int GetHashCode() =>
		HashCombiner.Of(
			agoa(),
			GetOrigin(),
			GetOffset(),
			GetAlignment(),
			GetWeight(),
			GetMode()
		);
}

#pragma warning restore 1591
