/*
 * Formula token holding an integer in the range 0 to 65535. Both constructors validate through
 * IsValid, so an out-of-range number throws ArgumentException; the reader constructor reads an
 * unsigned short, which always passes. The token is encoded in three bytes: a byte of 30 plus the
 * token class, then the 16-bit value.
 */
using System;
using System.Text;

internal sealed class IndexedShortValue : PtgBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int value;

	public IndexedShortValue(IBinaryReader reader)
		: this(reader.ReadUShort())
	{
	}

	public IndexedShortValue(int value)
	{
		if (!IsValid(value))
		{
			throw new ArgumentException("Invalid header field ID: " + value);
		}
		this.value = value;
	}

	public static bool IsValid(int value)
	{
		return value >= 0 && value <= 65535;
	}

	public int GetValue()
	{
		return value;
	}

	public override void WriteTo(BiffWriter writer)
	{
		writer.WriteByte(30 + GetPtgClass());
		writer.WriteShort(GetValue());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetEncodedSize()
	{
		return 3;
	}

	public override string FormatValue()
	{
		// The invariant culture keeps the digits independent of the current locale.
		return GetValue().ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(64);
		stringBuilder.Append(GetType().Name).Append(" [");
		stringBuilder.Append(value);
		stringBuilder.Append(']');
		return stringBuilder.ToString();
	}
}
