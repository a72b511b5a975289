using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

internal sealed class UnsignedIntegerValue : IContentProvider, IConvertible
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly uint value;

	public UnsignedIntegerValue(uint value)
	{
		this.value = value;
	}

	public ContentStream GetContent() => ContentStream.UnsignedInteger;

	/// <summary>
	/// Formats with the current culture, so the text can differ by machine; the IConvertible
	/// ToString uses the given provider instead.
	/// </summary>
	public override string ToString() => value.ToString(System.Globalization.NumberFormatInfo.CurrentInfo);

	TypeCode IConvertible.GetTypeCode() => TypeCode.UInt32;

	bool IConvertible.ToBoolean(IFormatProvider? provider) => Convert.ToBoolean(value, provider);

	byte IConvertible.ToByte(IFormatProvider? provider) => Convert.ToByte(value, provider);

	char IConvertible.ToChar(IFormatProvider? provider) => Convert.ToChar(value, provider);

	DateTime IConvertible.ToDateTime(IFormatProvider? provider) => Convert.ToDateTime(value, provider);

	decimal IConvertible.ToDecimal(IFormatProvider? provider) => Convert.ToDecimal(value, provider);

	double IConvertible.ToDouble(IFormatProvider? provider) => Convert.ToDouble(value, provider);

	/// <summary>
	/// Narrowing conversions throw OverflowException when the value does not fit, for example
	/// ToInt32 above 2147483647.
	/// </summary>
	short IConvertible.ToInt16(IFormatProvider? provider) => Convert.ToInt16(value, provider);

	int IConvertible.ToInt32(IFormatProvider? provider) => Convert.ToInt32(value, provider);

	long IConvertible.ToInt64(IFormatProvider? provider) => Convert.ToInt64(value, provider);

	sbyte IConvertible.ToSByte(IFormatProvider? provider) => Convert.ToSByte(value, provider);

	float IConvertible.ToSingle(IFormatProvider? provider) => Convert.ToSingle(value, provider);

	string IConvertible.ToString(IFormatProvider? provider) => Convert.ToString(value, provider)!;

	object IConvertible.ToType(Type type, IFormatProvider? provider) => Convert.ChangeType(value, type, provider)!;

	ushort IConvertible.ToUInt16(IFormatProvider? provider) => Convert.ToUInt16(value, provider);

	/// <summary>
	/// Returned directly because no conversion is needed.
	/// </summary>
	uint IConvertible.ToUInt32(IFormatProvider? provider) => value;

	ulong IConvertible.ToUInt64(IFormatProvider? provider) => Convert.ToUInt64(value, provider);
}
