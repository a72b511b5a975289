/// <summary>
/// Holds a double value that reports the DoubleFloat data type and formats itself with the
/// invariant culture. TryAssign tries the base assignment first, then accepts a boxed int by
/// passing it to a base member, and returns false for anything else. Clone copies through the
/// private constructor.
/// </summary>
sealed class DoubleCell : ValueBase<double> {
	public DoubleCell(ValueSeries<double> setter)
		: base(setter) {
	}

	public DoubleCell(ValueSource owner)
		: base(owner) {
	}

	DoubleCell(DoubleCell source)
		: base((CellBase)source) {
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ExifDataType GetDataType()
	{
		return ExifDataType.DoubleFloat;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string ToInvariantString()
	{
		return this.__n06d97ed39e23cd8443033bed().ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public override bool TryAssign(object value)
	{
		if (base.TryAssign(value))
			return true;
		else if (value is int)
		{
			int valueAsInt = (int)value;
			this.__ne0572316f911211fc5152115(valueAsInt);

			return true;
		}

		return false;
	}

	public override CloneableValue Clone()
	{
		return new DoubleCell(this);
	}
}
