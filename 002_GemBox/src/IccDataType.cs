/// <summary>
/// ICC profile data encodings, covering fixed-point and integer forms, XYZ, date-time and ASCII
/// values.
/// </summary>
internal enum IccDataType : int {
	DateTime = 0,
	Float32 = 1,
	Position = 2,
	Response16 = 3,
	S15Fixed16 = 4,
	U16Fixed16 = 5,
	U1Fixed15 = 6,
	U8Fixed8 = 7,
	UInt16 = 8,
	UInt32 = 9,
	UInt64 = 10,
	UInt8 = 11,
	Xyz = 12,
	Ascii = 13,
}
