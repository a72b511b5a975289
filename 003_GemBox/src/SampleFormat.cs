/// <summary>
/// ushort sample formats numbered from one, so zero has no member.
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
