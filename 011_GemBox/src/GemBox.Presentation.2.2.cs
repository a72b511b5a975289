using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

/// <summary>
/// Segment header: size 0 runs to the end of the stream, size 1 means a 64-bit length follows,
/// other sizes count the header too.
/// </summary>
internal readonly struct StreamSegment
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly long position;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly int size;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly SegmentFilter type;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly long length;

	public StreamSegment(long position, int size, SegmentFilter type, long length)
	{
		this.position = position;
		this.size = size;
		this.type = type;
		this.length = length;
	}

	public long GetOffset() => position;

	public int GetFlags() => size;

	public SegmentFilter GetFilter() => type;

	public long GetLength() => length;

	/// <summary>
	/// Results are absolute: position is the base the segment offset is measured from.
	/// </summary>
	public void GetRange(long position, Stream stream, out long outputPosition, out long outputLength)
	{
		switch (GetFlags())
		{
			// End of stream.
			case 0: outputPosition = position + GetOffset() + 8; outputLength = stream.Length - outputPosition; break;
			// A 16-byte header: 8 standard bytes plus the 8-byte long length. Example: offset 100,
			// base 0, length 40 gives position 116 and length 24.
			case 1: outputPosition = position + GetOffset() + 16; outputLength = GetLength() - 16; break;
			// Example: offset 100, base 0, size 30 gives position 108 and length 22.
			default: outputPosition = position + GetOffset() + 8; outputLength = GetFlags() - 8; break;
		}
	}

	public override string ToString()
	{
		var result = GetFilter().ToString() + StringTable.Get(-1060673207) + EnumFormatter.ToFastString<SegmentFilter>(GetFilter()) + StringTable.Get(-1060702148);
		if (GetFlags() > 0)
			result += StringTable.Get(-1060794254) + GetFlags().ToString(CultureInfo.InvariantCulture);
		return result;
	}
}

internal sealed class ShapeFormatState
{
	GemBox.Presentation.ShapeFormatData? shapeFormatData;
	FreezableList2<GemBox.Presentation.TextParagraphFormatData>? paragraphFormatDataList;
	DocumentParts? extra;

	public ShapeFormatState()
	{
	}

	public GemBox.Presentation.ShapeFormatData? GetShapeFormat() => shapeFormatData;

	public void SetShapeFormat(GemBox.Presentation.ShapeFormatData? shapeFormatData) => this.shapeFormatData = shapeFormatData;

	public FreezableList2<GemBox.Presentation.TextParagraphFormatData>? GetParagraphFormats() => paragraphFormatDataList;

	public void SetParagraphFormats(FreezableList2<GemBox.Presentation.TextParagraphFormatData>? paragraphFormatDataList) => this.paragraphFormatDataList = paragraphFormatDataList;

	public DocumentParts? GetExtra() => extra;

	public void SetExtra(DocumentParts? extra) => this.extra = extra;

	/// <summary>
	/// Detaches both format objects from any earlier owner before storing them, so the state starts
	/// unowned.
	/// </summary>
	public static ShapeFormatState Create(GemBox.Presentation.ShapeFormatData? shapeFormatData, FreezableList2<GemBox.Presentation.TextParagraphFormatData>? paragraphFormatDataList, DocumentParts? extra)
	{
		shapeFormatData?.SetOwner(null);
		paragraphFormatDataList?.SetOwner(null);

		var result = new ShapeFormatState();
		result.SetShapeFormat(shapeFormatData);
		result.SetParagraphFormats(paragraphFormatDataList);
		result.SetExtra(extra);
		return result;
	}
}

/// <summary>
/// Forwards every member to inner unchanged, so a subclass overrides only the calls it needs to
/// alter.
/// </summary>
internal abstract class XmlWriterWrapper : System.Xml.XmlWriter
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected readonly System.Xml.XmlWriter inner;

	private protected XmlWriterWrapper(System.Xml.XmlWriter writer)
	{
		this.inner = writer;
	}

	public override System.Xml.WriteState WriteState => inner.WriteState;

	public override void Close() => inner.Close();

	public override void Flush() => inner.Flush();

	public override string? LookupPrefix(string ns) => inner.LookupPrefix(ns);

	public override void WriteBase64(byte[] buffer, int index, int count) => inner.WriteBase64(buffer, index, count);

	public override void WriteCData(string? text) => inner.WriteCData(text);

	public override void WriteCharEntity(char ch) => inner.WriteCharEntity(ch);

	public override void WriteChars(char[] buffer, int index, int count) => inner.WriteChars(buffer, index, count);

	public override void WriteComment(string? text) => inner.WriteComment(text);

	public override void WriteDocType(string name, string? pubid, string? sysid, string? subset) => inner.WriteDocType(name, pubid, sysid, subset);

	public override void WriteEndAttribute() => inner.WriteEndAttribute();

	public override void WriteEndDocument() => inner.WriteEndDocument();

	public override void WriteEndElement() => inner.WriteEndElement();

	public override void WriteEntityRef(string name) => inner.WriteEntityRef(name);

	public override void WriteFullEndElement() => inner.WriteFullEndElement();

	public override void WriteProcessingInstruction(string name, string? text) => inner.WriteProcessingInstruction(name, text);

	public override void WriteRaw(char[] buffer, int index, int count) => inner.WriteRaw(buffer, index, count);

	public override void WriteRaw(string data) => inner.WriteRaw(data);

	public override void WriteStartAttribute(string? prefix, string localName, string? ns) => inner.WriteStartAttribute(prefix, localName, ns);

	public override void WriteStartDocument() => inner.WriteStartDocument();

	public override void WriteStartDocument(bool standalone) => inner.WriteStartDocument(standalone);

	public override void WriteStartElement(string? prefix, string localName, string? ns) => inner.WriteStartElement(prefix, localName, ns);

	public override void WriteString(string? text) => inner.WriteString(text);

	public override void WriteSurrogateCharEntity(char lowChar, char highChar) => inner.WriteSurrogateCharEntity(lowChar, highChar);

	public override void WriteWhitespace(string? ws) => inner.WriteWhitespace(ws);

	public override System.Xml.XmlWriterSettings? Settings => inner.Settings;

	public override void WriteAttributes(XmlReader reader, bool defattr) => inner.WriteAttributes(reader, defattr);

	public override void WriteBinHex(byte[] buffer, int index, int count) => inner.WriteBinHex(buffer, index, count);

	public override void WriteName(string name) => inner.WriteName(name);

	public override void WriteNmToken(string name) => inner.WriteNmToken(name);

	public override void WriteNode(System.Xml.XPath.XPathNavigator navigator, bool defattr) => inner.WriteNode(navigator, defattr);

	public override void WriteNode(XmlReader reader, bool defattr) => inner.WriteNode(reader, defattr);

	public override void WriteQualifiedName(string localName, string? ns) => inner.WriteQualifiedName(localName, ns);

	public override void WriteValue(bool value) => inner.WriteValue(value);

	public override void WriteValue(DateTime value) => inner.WriteValue(value);

	public override void WriteValue(decimal value) => inner.WriteValue(value);

	public override void WriteValue(double value) => inner.WriteValue(value);

	public override void WriteValue(float value) => inner.WriteValue(value);

	public override void WriteValue(int value) => inner.WriteValue(value);

	public override void WriteValue(long value) => inner.WriteValue(value);

	public override void WriteValue(object value) => inner.WriteValue(value);

	public override void WriteValue(string? value) => inner.WriteValue(value);

	public override string? XmlLang => inner.XmlLang;

	public override XmlSpace XmlSpace => inner.XmlSpace;
}

internal sealed class BitFieldDecoder : CounterTableBase
{
	public BitFieldDecoder()
	{
	}

	/// <summary>
	/// Fields by bit: 0, 1, 2-3, 4-5, 6, 7-8, 9, a signed 5-bit field at 10-14, and 15. Bits above
	/// 15 are ignored.
	/// </summary>
	public override void ApplyValue(int value)
	{
		Value = value;
		NameIndex[StringTable.Get(-1060753142)] = value & 1;
		NameIndex[StringTable.Get(-1060753128)] = (value >> 1) & 1;
		NameIndex[StringTable.Get(-1060753048)] = (value >> 2) & 3;
		NameIndex[StringTable.Get(-1060753035)] = (value >> 4) & 3;
		NameIndex[StringTable.Get(-1060753082)] = (value >> 6) & 1;
		NameIndex[StringTable.Get(-1060753065)] = (value >> 7) & 3;
		NameIndex[StringTable.Get(-1060752736)] = (value >> 9) & 1;

		// Sign-extends the 5-bit field: 0b10011 (19) becomes -13, so the range is -16 to 15.
		var q = (value >> 10) & 31;
		if ((q & 16) != 0)
			q |= -16;
		NameIndex[StringTable.Get(-1060752717)] = q;
		NameIndex[StringTable.Get(-1060752738)] = (value >> 15) & 1;

		if (DebugSettings.TraceEnabled)
		{
			System.Console.WriteLine(NameIndex);
		}
	}
}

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
