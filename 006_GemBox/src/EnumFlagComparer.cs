/// <summary>
/// Reads, writes and compares one boolean style flag, moving it between host.GetStyles() and
/// BoolFlag operands; equality compares only the flag values.
/// </summary>
internal sealed class EnumFlagComparer : ComparerBase
{
	public EnumFlagComparer()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfKeyDescriptor CreateDefault()
	{
		return DefaultValueSource.cgwg;
	}

	public void ApplyFlags(CacheItem item, DefaultValueSource source)
	{
		bool value = source.cgxw().GetValueOrDefault();
		ColorFactory.brin(item, value, true);
		// brin always receives cgxw, with null read as false; brim gets the same value only when
		// cgxy has no value.
		if (!source.cgxy().HasValue)
		{
			ColorFactory.brim(item, value, true);
		}
	}

	public Operand ReadValue(ServiceHost host)
	{
		if (!host.GetStyles().axhz())
		{
			return BoolFlag.GetFalse();
		}
		return BoolFlag.GetTrue();
	}

	public void WriteValue(ServiceHost host, Operand value)
	{
		host.GetStyles().axia(((BoolFlag)value).GetFlagValue());
	}

	public bool Equals(Operand first, Operand second)
	{
		return ((BoolFlag)first).GetFlagValue() == ((BoolFlag)second).GetFlagValue();
	}

	public int GetHashCode(Operand value)
	{
		return ((BoolFlag)value).GetHashCode();
	}
}
