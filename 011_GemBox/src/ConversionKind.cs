/// <summary>
/// Returned by IShapeFormat.GetConversionKind; None, Explicit and Implicit are 0 to 2.
/// </summary>
internal enum ConversionKind
{
    None        = 0,
    Explicit    = 1,
    Implicit    = 2,
}
