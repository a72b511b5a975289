/*
 * Primitive object holding a ulong, reported as DataType.Long8, printed with the invariant culture
 * and cloned through the private copy constructor.
 */
using System.Globalization;

internal sealed class UnsignedLongObject2 : PrimitiveObject<ulong> {
	public UnsignedLongObject2(TypedCode<ulong> code) : base(code) { }
	public UnsignedLongObject2(ArrayInput input) : base(input) { }
	private UnsignedLongObject2(UnsignedLongObject2 source) : base(source) { }
	public override DataType GetDataType() => DataType.Long8;
	protected override string ToStringCore() {
		return GetValue().ToString(CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// After the base type rejects a value, non-negative int and long values and any uint are
	/// accepted and widened. A value of -1 of either signed type returns false and leaves the
	/// stored value unchanged.
	/// </summary>
	public override bool TryAssign(object value) {
		if (base.TryAssign(value))
			return true;
		if (value is int intValue) {
			if (intValue >= 0) {
				SetValue((uint) intValue);
				return true;
			}
		}
		else if (value is uint uintValue) {
			SetValue(uintValue);
			return true;
		}
		else if (value is long longValue) {
			if (longValue >= 0) {
				SetValue((ulong) longValue);
				return true;
			}
		}
		return false;
	}
	public override IValueNode CloneObject() => new UnsignedLongObject2(this);
}
