/*
 * Thirty-four variant value types numbered 0 to 33 without gaps, each paired through XEnum with a
 * short lowercase token such as i4 or lpwstr; sized integers come in signed and unsigned runs of
 * four, each followed by a plain Integer or UnsignedInteger.
 */
#nullable disable

using GemBox.Xml;

enum VariantType : int
{
	[XEnum("null")]
	Null = 0,

	[XEnum("empty")]
	Empty = 1,

	[XEnum("bool")]
	Boolean = 2,

	/// <summary>
	/// The leading underscore is needed because a C# identifier cannot begin with a digit; the
	/// width lives in the name and the token, not in the value.
	/// </summary>
	[XEnum("i1")]
	_1ByteSignedInteger = 3,

	[XEnum("i2")]
	_2ByteSignedInteger = 4,

	[XEnum("i4")]
	_4ByteSignedInteger = 5,

	[XEnum("i8")]
	_8ByteSignedInteger = 6,

	[XEnum("int")]
	Integer = 7,

	[XEnum("ui1")]
	_1ByteUnsignedInteger = 8,

	[XEnum("ui2")]
	_2ByteUnsignedInteger = 9,

	[XEnum("ui4")]
	_4ByteUnsignedInteger = 10,

	[XEnum("ui8")]
	_8ByteUnsignedInteger = 11,

	[XEnum("uint")]
	UnsignedInteger = 12,

	[XEnum("r4")]
	_4ByteRealNumber = 13,

	[XEnum("r8")]
	_8ByteRealNumber = 14,

	[XEnum("decimal")]
	Decimal = 15,

	[XEnum("cy")]
	Currency = 16,

	[XEnum("error")]
	ErrorStatusCode = 17,

	[XEnum("date")]
	DateTime = 18,

	[XEnum("filetime")]
	FileTime = 19,

	[XEnum("clsid")]
	ClassID = 20,

	[XEnum("bstr")]
	BasicString = 21,

	[XEnum("lpstr")]
	LPSTR = 22,

	[XEnum("lpwstr")]
	LPWSTR = 23,

	[XEnum("blob")]
	BinaryBlob = 24,

	[XEnum("oblob")]
	BinaryBlobObject = 25,

	[XEnum("storage")]
	BinaryStorage = 26,

	[XEnum("ostorage")]
	BinaryStorageObject = 27,

	[XEnum("stream")]
	BinaryStream = 28,

	[XEnum("vstream")]
	BinaryVersionedStream = 29,

	[XEnum("ostream")]
	BinaryStreamObject = 30,

	[XEnum("array")]
	Array = 31,

	[XEnum("vector")]
	Vector = 32,

	[XEnum("variant")]
	Variant = 33,
}
