/// <summary>
/// TIFF ExtraSamples codes: associated alpha is premultiplied, unassociated is straight.
/// </summary>
internal enum AlphaMode : int
{
    UnspecifiedData = 0,
    AssociatedAlphaData = 1,
    UnassociatedAlphaData = 2,
}
