/*
 * Singleton provider that reports a label and a title looked up in StringTable, exposes two fixed
 * name lists from FormatConstants, and hands out a new CloneableSettings or FormatSettings object
 * on every call.
 */
using System.Collections.Generic;

internal sealed class FormatProvider : IDualSource<CloneableSettings, FormatSettings>, IKeyedSource<CloneableSettings>, IStringList, IValidatable
{
	private FormatProvider()
	{
	}

	private static readonly FormatProvider instance = new FormatProvider();

	public static FormatProvider GetInstance()
	{
		return instance;
	}

	public string GetLabel()
	{
		return StringTable.GetLabel(-535583608);
	}

	public string GetTitle()
	{
		return StringTable.GetLabel(-535585335);
	}

	public IEnumerable<string> GetPrimaryNames()
	{
		return FormatConstants.PrimaryNames;
	}

	public IEnumerable<string> GetSecondaryNames()
	{
		return FormatConstants.SecondaryNames;
	}

	public CloneableSettings CreateReader()
	{
		return new CloneableSettings();
	}

	public FormatSettings GetSecondary()
	{
		return new FormatSettings();
	}
}
