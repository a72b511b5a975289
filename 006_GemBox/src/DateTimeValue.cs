/*
 * Wraps a DateTime as a curve-set value of kind DateTime. Every Equals overload funnels into the
 * typed one, which needs both base equality and the same DateTime. The hash mixes agoa() with that
 * DateTime.
 */
using System;
using System.Diagnostics;

internal sealed class DateTimeValue : CurveSetBase, IEquatable<DateTimeValue> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly DateTime value;

	public DateTimeValue(DateTime value) : this(value, FixedDataKind.Unknown) {
	}

	public DateTimeValue(DateTime value, FixedDataKind constraintType) : base(CurveKind.DateTime, constraintType) {

		this.value = value;
	}

	public DateTime GetDateTime() => value;

	public override bool Equals(CurveSetBase other) {
		if (other is DateTimeValue asSame)
			return Equals(asSame);

		return false;
	}

	public bool Equals(DateTimeValue other) {
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		// DateTime.Equals compares ticks only, so equal instants with different DateTimeKind count
		// as equal.
		return base.Equals((CurveSetBase) other) && GetDateTime().Equals(other.GetDateTime());
	}

	public override bool Equals(object other) {
		if (other is DateTimeValue asSame)
			return Equals(asSame);

		return false;
	}

	public override int GetHashCode() => HashCombiner.Of<CurveKind, DateTime>(agoa(), GetDateTime());
}
