/// <summary>
/// Separates integer numbers from real ones; IntNumber is the default.
/// </summary>
internal enum NumberKind
{
    IntNumber,
    RealNumber
}
