/// <summary>
/// Sample value formats as 16-bit codes starting at one; no member has the value zero.
/// </summary>
internal enum ColorSpace4 : ushort
{
	UnsignedInteger = 1,
	SignedInteger = 2,
	Float = 3,
	Undefined = 4,
	ComplexInt = 5,
	ComplexFloat = 6,
}
