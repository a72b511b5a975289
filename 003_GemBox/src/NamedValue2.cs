/*
 * Immutable pair of a PdfName and a Value2. The string constructor converts the name through
 * PdfName.buvo, and ToString shows the name, a colon and the value's DebuggerDisplayValue.
 */
using System.Diagnostics;

internal readonly struct NamedValue2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Value2 value;

	public NamedValue2(PdfName name, Value2 value)
	{
		this = default(NamedValue2);
		this.name = name;
		this.value = value;
	}

	public NamedValue2(string name, Value2 value)
		: this(PdfName.buvo(name), value)
	{
	}

	public readonly PdfName GetName()
	{
		return name;
	}

	public readonly Value2 GetValue()
	{
		return value;
	}

	public override string ToString()
	{
		return GetName().ToString() + ": " + GetValue().DebuggerDisplayValue;
	}
}
