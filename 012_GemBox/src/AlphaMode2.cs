/// <summary>
/// Whether color values are premultiplied by alpha (associated) or not, or unspecified.
/// </summary>
internal enum AlphaMode2
{
    Unspecified = 0,
    AssociatedAlpha = 1,
    UnassociatedAlpha = 2,
}
