/// <summary>
/// Number kinds, integer or real, implicitly numbered 0 and 1.
/// </summary>
internal enum NumberKind
{
    IntNumber,
    RealNumber
}
