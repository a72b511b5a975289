/// <summary>
/// Carries a text together with the ContentStream it belongs to, and lets that text be converted
/// like a string. ToString and the IConvertible string conversion return the text itself. Every
/// other conversion passes the text and the caller's format provider to System.Convert, so it
/// parses rather than casts and fails the way Convert does.
/// </summary>
internal sealed class TaggedString : IContentProvider, System.IConvertible {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string text;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ContentStream content;

	public TaggedString(ContentStream content, string text) {
		this.content = content;
		this.text = text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ContentStream GetContent() {
		return content;
	}

	public override string ToString() {
		return text;
	}

	System.TypeCode System.IConvertible.GetTypeCode() {
		return System.TypeCode.String;
	}

	bool System.IConvertible.ToBoolean(System.IFormatProvider provider) {
		// Accepts only True or False, in any case and with surrounding whitespace; any other text
		// throws FormatException.
		return System.Convert.ToBoolean(text, provider);
	}

	byte System.IConvertible.ToByte(System.IFormatProvider provider) {
		return System.Convert.ToByte(text, provider);
	}

	char System.IConvertible.ToChar(System.IFormatProvider provider) {
		// Needs text of exactly one character; longer or empty text throws FormatException.
		return System.Convert.ToChar(text, provider);
	}

	System.DateTime System.IConvertible.ToDateTime(System.IFormatProvider provider) {
		return System.Convert.ToDateTime(text, provider);
	}

	decimal System.IConvertible.ToDecimal(System.IFormatProvider provider) {
		return System.Convert.ToDecimal(text, provider);
	}

	double System.IConvertible.ToDouble(System.IFormatProvider provider) {
		return System.Convert.ToDouble(text, provider);
	}

	short System.IConvertible.ToInt16(System.IFormatProvider provider) {
		return System.Convert.ToInt16(text, provider);
	}

	int System.IConvertible.ToInt32(System.IFormatProvider provider) {
		// Parses with the provider's number format: "42" gives 42, "4.2" throws FormatException,
		// and a null text gives 0.
		return System.Convert.ToInt32(text, provider);
	}

	long System.IConvertible.ToInt64(System.IFormatProvider provider) {
		return System.Convert.ToInt64(text, provider);
	}

	sbyte System.IConvertible.ToSByte(System.IFormatProvider provider) {
		return System.Convert.ToSByte(text, provider);
	}

	float System.IConvertible.ToSingle(System.IFormatProvider provider) {
		return System.Convert.ToSingle(text, provider);
	}

	string System.IConvertible.ToString(System.IFormatProvider provider) {
		return text;
	}

	object System.IConvertible.ToType(System.Type conversionType, System.IFormatProvider provider) {
		// ChangeType on the string handles any target type that a string can convert to, such as
		// int or double.
		return System.Convert.ChangeType(text, conversionType, provider);
	}

	ushort System.IConvertible.ToUInt16(System.IFormatProvider provider) {
		return System.Convert.ToUInt16(text, provider);
	}

	uint System.IConvertible.ToUInt32(System.IFormatProvider provider) {
		return System.Convert.ToUInt32(text, provider);
	}

	ulong System.IConvertible.ToUInt64(System.IFormatProvider provider) {
		// Unsigned conversions reject negative text such as "-1" with OverflowException.
		return System.Convert.ToUInt64(text, provider);
	}
}
