/// <summary>
/// Specifies the field types of the TIFF and Exif format.
/// </summary>
internal enum TiffFieldType : ushort
{
	/// <summary>
	/// Unsigned byte.
	/// </summary>
    Byte = 1,

	/// <summary>
	/// 8bit Ascii.
	/// </summary>
    Ascii = 2,

	/// <summary>
	/// Unsigned 16-bit integer.
	/// </summary>
    Short = 3,

	/// <summary>
	/// Unsigned 32-bit integer.
	/// </summary>
    Long = 4,

	/// <summary>
	/// Unsigned rational.
	/// </summary>
    Rational = 5,

	/// <summary>
	/// Signed byte.
	/// </summary>
    SByte = 6,

	/// <summary>
	/// Undefined byte data.
	/// </summary>
    Undefined = 7,

	/// <summary>
	/// Signed 16-bit integer.
	/// </summary>
    SShort = 8,

	/// <summary>
	/// Signed 32-bit integer.
	/// </summary>
    SLong = 9,

	/// <summary>
	/// Signed rational.
	/// </summary>
    SRational = 10,

	/// <summary>
	/// 32-bit float.
	/// </summary>
    Float = 11,

	/// <summary>
	/// 64-bit float.
	/// </summary>
    Double = 12
}
