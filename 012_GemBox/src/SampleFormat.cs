/// <summary>
/// Ushort-backed sample formats numbered 1 to 6, so zero matches no member.
/// </summary>
internal enum SampleFormat : ushort
{
    UnsignedInteger = 1,
    SignedInteger = 2,
    Float = 3,
    Undefined = 4,
    ComplexInt = 5,
    ComplexFloat = 6,
}
