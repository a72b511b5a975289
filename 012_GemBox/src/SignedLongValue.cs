using System.Globalization;

/// <summary>
/// Represents a 64-bit integer (long) value.
/// </summary>
internal sealed class SignedLongValue : ValueBase<long>
{
	/// <summary>
	/// Initializes a new instance of this class.
	/// </summary>
	public SignedLongValue(ValueSource settings) : base(settings)
	{
	}

	private SignedLongValue(SignedLongValue source) : base(source)
	{
	}

	/// <summary>
	/// Reports the 8-byte signed integer data type.
	/// </summary>
	public override ExifDataType __n5c823e16faed35d9e056b4b6()
	{
		return ExifDataType.SignedLong8;
	}

	protected override string FormatValue()
	{
		// InvariantCulture keeps the text the same on every machine, for example "-1234" with no
		// group separators.
		return __n06d97ed39e23cd8443033bed().ToString(CultureInfo.InvariantCulture);
	}

	public override CloneableValue Clone()
	{
		// The private copy constructor gives the clone the same base state as this instance.
		return new SignedLongValue(this);
	}
}
