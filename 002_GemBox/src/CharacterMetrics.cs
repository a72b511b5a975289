/// <summary>
/// Holds a lead value and thirteen 16-bit values read in sequence from a named font table. Read
/// takes a version number and then the lead value. For version 0.5 it stops there and leaves all
/// thirteen values at zero; for any other version it reads all thirteen in order, and each getter
/// returns one field unchanged.
/// </summary>
sealed class CharacterMetrics : ReservedBase
{
	private readonly ushort _value1;
	private readonly ushort _value2;
	private readonly ushort _value3;
	private readonly ushort _value4;
	private readonly ushort _value5;
	private readonly ushort _value6;
	private readonly ushort _value7;
	private readonly ushort _value8;
	private readonly ushort _value9;
	private readonly ushort _value10;
	private readonly ushort _value11;
	private readonly ushort _value12;
	private readonly ushort _value13;
	/// <summary>
	/// Read immediately after the version number and set by both constructors.
	/// </summary>
	private readonly ushort _leadValue;

	/// <summary>
	/// Short form used for version 0.5; every _valueN field keeps its default of 0.
	/// </summary>
	public CharacterMetrics(ushort leadValue)
	{
		_leadValue = leadValue;
	}

	/// <summary>
	/// Chains to the lead-value constructor first, then fills the thirteen values in argument
	/// order.
	/// </summary>
	public CharacterMetrics(ushort leadValue, ushort value1, ushort value2, ushort value3, ushort value4, ushort value5, ushort value6, ushort value7, ushort value8, ushort value9, ushort value10, ushort value11, ushort value12, ushort value13) : this(leadValue)
	{
		_value1 = value1;
		_value2 = value2;
		_value3 = value3;
		_value4 = value4;
		_value5 = value5;
		_value6 = value6;
		_value7 = value7;
		_value8 = value8;
		_value9 = value9;
		_value10 = value10;
		_value11 = value11;
		_value12 = value12;
		_value13 = value13;
	}

	public ushort GetValue1()
	{
		return _value1;
	}

	public ushort GetValue2()
	{
		return _value2;
	}

	public ushort GetValue3()
	{
		return _value3;
	}

	public ushort GetValue4()
	{
		return _value4;
	}

	public ushort GetValue5()
	{
		return _value5;
	}

	public ushort GetValue6()
	{
		return _value6;
	}

	public ushort GetValue7()
	{
		return _value7;
	}

	public ushort GetValue8()
	{
		return _value8;
	}

	public ushort GetValue9()
	{
		return _value9;
	}

	public ushort GetValue10()
	{
		return _value10;
	}

	public ushort GetValue11()
	{
		return _value11;
	}

	public ushort GetValue12()
	{
		return _value12;
	}

	public ushort GetValue13()
	{
		return _value13;
	}

	public ushort GetLeadValue()
	{
		return _leadValue;
	}

	public static CharacterMetrics Read(FontFile2 font)
	{
		// Opens the table named by the resolved string and disposes its reader once parsing ends,
		// even when parsing throws.
		using (ByteReader reader = font.OpenTable(ResourceStrings.ResolveString(1898427928)))
		{
			return Read(reader);
		}
	}

	public static CharacterMetrics Read(ByteReader reader)
	{
		// The version is read as a float before the lead value, and the code relies on that order.
		float version = reader.lao();
		ushort leadValue = reader.lar();
		// The comparison is exact: only a version of exactly 0.5 takes the short path, and every
		// other value, including versions the code does not know, goes on to read all thirteen
		// values.
		if (version == 0.5)
			return new CharacterMetrics(leadValue);

		// The read order matches the constructor's argument order, so value1 is the first value
		// after the lead value and value13 is the last.
		ushort value1 = reader.lar();
		ushort value2 = reader.lar();
		ushort value3 = reader.lar();
		ushort value4 = reader.lar();
		ushort value5 = reader.lar();
		ushort value6 = reader.lar();
		ushort value7 = reader.lar();
		ushort value8 = reader.lar();
		ushort value9 = reader.lar();
		ushort value10 = reader.lar();
		ushort value11 = reader.lar();
		ushort value12 = reader.lar();
		ushort value13 = reader.lar();
		return new CharacterMetrics(leadValue, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13);
	}
}
