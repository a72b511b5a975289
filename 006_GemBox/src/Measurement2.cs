/*
 * Pairs a magnitude with a unit list as an immutable value. Magnitudes are compared with IsNear
 * and units with SafeEquals.
 */
using System;

internal struct Measurement2 : IEquatable<Measurement2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] readonly double magnitude;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] readonly ItemList unit;

    public Measurement2(double magnitude, ItemList unit)
    {
        this.magnitude = magnitude;
        this.unit = unit;
    }

	public readonly double GetMagnitude() => magnitude;

	public readonly ItemList GetUnit() =>  unit;

	public bool Equals(Measurement2 other) {
		return GeometryExtensions.IsNear(GetMagnitude(), other.GetMagnitude()) &&
				HashExtensions.SafeEquals(GetUnit(), other.GetUnit());
	}

    public override bool Equals(object obj) => obj is Measurement2 other && Equals(other);

	/// <summary>
	/// The hash uses only the unit. Equality allows nearly equal magnitudes, and those must still
	/// produce the same hash code.
	/// </summary>
	public override int GetHashCode()
    {
		return HashExtensions.SafeHashCode(GetUnit());
	}
}
