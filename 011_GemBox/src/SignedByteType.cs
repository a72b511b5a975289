/// <summary>
/// An sbyte value node over an ArrayInput. It formats its value with the invariant culture, also
/// accepts int values that fit the sbyte range, and clones itself through the private copy
/// constructor.
/// </summary>
internal sealed class SignedByteType : dbp<sbyte>
{
	public SignedByteType(ArrayInput input)
		: base(input)
	{
	}

	private SignedByteType(SignedByteType other)
		: base(other)
	{
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override DataType DataType()
	{
		return global::DataType.SignedByte;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string FormatValue()
	{
		return __n93dc68627e8dd21cc28aca15().ToString(StringTable.bvwc(-1060734860), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The base conversion is tried first. An int is accepted only from -128 to 127, so -5 is
	/// stored as sbyte -5, while 200 returns false and leaves the value unchanged. Any other type
	/// returns false.
	/// </summary>
	public override bool TryAssign(object value)
	{
		if (base.TryAssign(value))
		{
			return true;
		}
		if (value is int number)
		{
			if (number >= -128 && number <= 127)
			{
				__nb922409b052521d0e130d9b0((sbyte)number);
				return true;
			}
			return false;
		}
		return false;
	}

	public override IValueNode Clone()
	{
		return new SignedByteType(this);
	}
}
