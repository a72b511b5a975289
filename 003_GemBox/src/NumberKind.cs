/// <summary>
/// Distinguishes integer numbers from real numbers, with IntNumber as the zero default.
/// </summary>
internal enum NumberKind
{
    IntNumber = 0,
    RealNumber = 1
}
