/// <summary>
/// Value of type ulong that reports DataKind.Long8 and formats with the invariant culture; Clone
/// goes through the private copy constructor.
/// </summary>
internal sealed class UnsignedLongValue : ValueBase<ulong>
{
	public UnsignedLongValue(ArraySourceFactory<ulong> a)
		: base(a)
	{
	}

	public UnsignedLongValue(ValueSource2 a)
		: base(a)
	{
	}

	private UnsignedLongValue(UnsignedLongValue a)
		: base((ComparableValue)a)
	{
	}

	public override DataKind DataType()
	{
		return DataKind.Long8;
	}

	protected override string FormatValue()
	{
		return __nd3bfda5b48ee5c2cd89bf8c2().ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// After the base conversion fails, int and long are accepted only when non-negative and uint
	/// always, each widened to ulong; for example, -1 returns false and 5 stores 5.
	/// </summary>
	public override bool __ne4b571595a759992b48eeed1(object a)
	{
		if (base.__ne4b571595a759992b48eeed1(a))
		{
			return true;
		}
		if (a is int num)
		{
			if (num >= 0)
			{
				__n0bd2bb87ba89b3f79a30373a((uint)num);
				return true;
			}
			return false;
		}
		if (a is uint value)
		{
			__n0bd2bb87ba89b3f79a30373a(value);
			return true;
		}
		if (a is long num2)
		{
			if (num2 >= 0)
			{
				__n0bd2bb87ba89b3f79a30373a((ulong)num2);
				return true;
			}
			return false;
		}
		return false;
	}

	public override IRecordNode Clone()
	{
		return new UnsignedLongValue(this);
	}
}
