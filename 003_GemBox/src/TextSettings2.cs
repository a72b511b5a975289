/*
 * Holds a primary and a secondary name, each starting from a StringTable label, and lets both be
 * read by key through the indexer.
 */
using System.Diagnostics;

internal sealed class TextSettings2
{
	public TextSettings2()
	{
	}

	public string GetPrimaryName()
	{
		return this.primaryName;
	}

	public void SetPrimaryName(string value)
	{
		// A null or empty value falls back to the same label used as the field's initial value.
		if (string.IsNullOrEmpty(value))
		{
			value = StringTable.GetLabel(-535163186);
		}
		this.primaryName = value;
	}

	public string GetSecondaryName()
	{
		return this.secondaryName;
	}

	public void SetSecondaryName(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			value = StringTable.GetLabel(-535806369);
		}
		this.secondaryName = value;
	}

	public string this[string name]
	{
		get
		{
			// Only the two label keys are recognised; any other name returns null.
			if (name == StringTable.GetLabel(-535552157))
			{
				return this.primaryName;
			}
			if (name == StringTable.GetLabel(-535552353))
			{
				return this.secondaryName;
			}
			return null;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string primaryName = StringTable.GetLabel(-535163186);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string secondaryName = StringTable.GetLabel(-535806369);
}
