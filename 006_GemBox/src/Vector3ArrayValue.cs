/*
 * Wraps a non-null Vector3 array as a curve-set value of kind Xyz. It equals another only when the
 * base parts match and both arrays hold equal vectors in the same order.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class Vector3ArrayValue : CurveSetBase, IEquatable<Vector3ArrayValue> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Vector3[] value;

	public Vector3ArrayValue(Vector3[] value) : this(value, FixedDataKind.Unknown) {
	}

	public Vector3ArrayValue(Vector3[] value, FixedDataKind constraintType) : base(CurveKind.Xyz, constraintType) {

		// The array reference is kept as given, not copied.
		this.value = value ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865157383));
	}

	public Vector3[] GetVectors() => value;

	public override bool Equals(CurveSetBase other) {
		if (base.Equals(other))
			if (other is Vector3ArrayValue asSame)
				return GetVectors().AsSpan().SequenceEqual(asSame.GetVectors());

		return false;
	}

	public bool Equals(Vector3ArrayValue other) => Equals((CurveSetBase) other);
}
