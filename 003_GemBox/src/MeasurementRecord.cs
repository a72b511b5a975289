/*
 * An immutable measurement tag for a color space: observer, Vector3 backing, geometry, flare and
 * illuminant, all fixed in the constructor. Two records are equal when the base agrees and all
 * five values match. The hash combines zym() with the same five values, so equal records hash
 * alike.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class MeasurementRecord : ColorSpaceBase, IEquatable<MeasurementRecord>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorObserver observer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector3 backingValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RotationMode geometryValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float flareValue;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Illuminant illuminantValue;

	/// <summary>
	/// This overload uses ColorProfileKind.Unknown as the identifier.
	/// </summary>
	public MeasurementRecord(ColorObserver standardObserver, Vector3 backing, RotationMode geometry, float flare, Illuminant illuminant)
		: this(standardObserver, backing, geometry, flare, illuminant, ColorProfileKind.Unknown)
	{
	}

	public MeasurementRecord(ColorObserver standardObserver, Vector3 backing, RotationMode geometry, float flare, Illuminant illuminant, ColorProfileKind defaultErrorIdentifier)
		: base(ArrayKind.Measurement, defaultErrorIdentifier)
	{
		observer = standardObserver;
		backingValue = backing;
		geometryValue = geometry;
		flareValue = flare;
		illuminantValue = illuminant;
	}

	public ColorObserver GetSource()
	{
		return observer;
	}

	public Vector3 GetPosition()
	{
		return backingValue;
	}

	public RotationMode GetUnit()
	{
		return geometryValue;
	}

	public float GetScale()
	{
		return flareValue;
	}

	public Illuminant GetKind()
	{
		return illuminantValue;
	}

	/// <summary>
	/// Only another MeasurementRecord can compare equal; any other tag type gives false.
	/// </summary>
	public override bool Equals(ColorSpaceBase other)
	{
		return other is MeasurementRecord tagData && Equals(tagData);
	}

	public bool Equals(MeasurementRecord other)
	{
		if (other == null)
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// The flare is compared with float.Equals, so two NaN flares count as equal, unlike with
		// ==.
		return base.Equals(other) && GetSource() == other.GetSource() &&
			   GetPosition().Equals(other.GetPosition()) && GetUnit() == other.GetUnit() &&
			   GetScale().Equals(other.GetScale()) && GetKind() == other.GetKind();
	}

	public override bool Equals(object other)
	{
		return other is MeasurementRecord tagData && Equals(tagData);
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(zym(), GetSource(), GetPosition(), GetUnit(), GetScale(), GetKind());
	}
}
