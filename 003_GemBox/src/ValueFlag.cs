/*
 * An immutable pair of a PdfName and an enabled flag, with value equality over both parts. The
 * constructor defaults the flag to true, but default(ValueFlag) has a null name and false.
 */
using System;
using System.Diagnostics;
internal readonly struct ValueFlag : IEquatable<ValueFlag>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool enabled;

	public ValueFlag(PdfName a, bool b = true)
	{
		value = a;
		enabled = b;
	}

	public PdfName GetValue()
	{
		return value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public bool Equals(ValueFlag a)
	{
		// Two null names count as equal; otherwise the name's Equals decides, and only then is the
		// flag compared.
		if ((GetValue() != null) ? GetValue().Equals(a.GetValue()) : (a.GetValue() == null))
		{
			return IsEnabled() == a.IsEnabled();
		}
		return false;
	}

	public override bool Equals(object a)
	{
		if (a is ValueFlag)
		{
			ValueFlag other = (ValueFlag)a;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(HashCodeExtensions.SafeHashCode(GetValue()), IsEnabled().GetHashCode());
	}

	public override string ToString()
	{
		// The text is a prefix chosen by the flag, then a separator, then the name, which is left
		// off when null.
		return (IsEnabled() ? StringTable.GetLabel(-535541354) : StringTable.GetLabel(-535542171)) + StringTable.GetLabel(-535541370) + GetValue()?.ToString();
	}

	public static bool operator ==(ValueFlag a, ValueFlag b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(ValueFlag a, ValueFlag b)
	{
		return !(a == b);
	}
}
