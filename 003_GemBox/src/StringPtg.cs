/*
 * Wraps a non-null string as a formula expression whose name is that string. ToString renders the
 * type name, a label, the text and a closing bracket.
 */
using System;
using System.Text;
internal sealed class StringPtg : IHasName, Expression
{
	private string value;
	public StringPtg(External.NPOI.SS.Formula.PTG.Ptg a)
		: this(((PtgValue)(object)a).aryr())
	{
	}
	public StringPtg(string a)
	{
		// Null is rejected with ArgumentException, while an empty string is accepted, as Empty
		// relies on.
		if (a == null)
		{
			throw new ArgumentException(StringTable.GetLabel(-535696907));
		}
		value = a;
	}
	public static readonly StringPtg Empty = new StringPtg(string.Empty);
	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return value;
	}
	public override string ToString()
	{
		StringBuilder a = new StringBuilder(64);
		a.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
		a.Append(value);
		a.Append(']');
		return a.ToString();
	}
}
