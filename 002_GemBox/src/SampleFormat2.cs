/// <summary>
/// Describes the data type of each sample.
/// </summary>
internal enum SampleFormat2 : ushort {

	/// <summary>
	/// Unsigned integer data.
	/// </summary>
	UnsignedInteger = 1,

	/// <summary>
	/// Signed integer data.
	/// </summary>
	SignedInteger,

	/// <summary>
	/// IEEE floating point data.
	/// </summary>
	Float,

	/// <summary>
	/// Undefined data format.
	/// </summary>
	Undefined,

	/// <summary>
	/// Complex signed integer data.
	/// </summary>
	ComplexInt,

	/// <summary>
	/// Complex floating point.
	/// </summary>
	ComplexFloat
}
