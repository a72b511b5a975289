using System.Globalization;

/// <summary>
/// Specifies a simple-precision floating-point number value.
/// </summary>
internal sealed class SingleFloatValue : ValueBase<float>
{
	public SingleFloatValue(ValueSource2 maybeLibreXmlString)
		: base(maybeLibreXmlString)
	{
	}
	private SingleFloatValue(SingleFloatValue clonedObject)
		: base((ComparableValue)clonedObject)
	{
	}
	/// <summary>
	/// Gets the data type contained in the variant.
	/// </summary>
	public override DataKind GetNumberKind()
	{
		return DataKind.SingleFloat;
	}
	/// <summary>
	/// Returns a string of the data in the variant.
	/// </summary>
	protected override string FormatValue()
	{
		// The invariant culture keeps the decimal separator independent of the current thread
		// culture.
		return __nd3bfda5b48ee5c2cd89bf8c2().ToString(CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Values the base accepts come first. An int is accepted here as well and handed to the
	/// setter. Any other type is rejected.
	/// </summary>
	public override bool __ne4b571595a759992b48eeed1(object value)
	{
		if (base.__ne4b571595a759992b48eeed1(value))
		{
			return true;
		}
		if (value is int intValue)
		{
			__n0bd2bb87ba89b3f79a30373a(intValue);
			return true;
		}
		return false;
	}
	public override IRecordNode Clone()
	{
		return new SingleFloatValue(this);
	}
}
