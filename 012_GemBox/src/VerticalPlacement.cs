/// <summary>
/// Explicit values Bottom 0, Middle 1, Top 2, the reverse of VerticalAlignment's order.
/// </summary>
internal enum VerticalPlacement
{
    Bottom = 0,
    Middle = 1,
    Top = 2,
}
