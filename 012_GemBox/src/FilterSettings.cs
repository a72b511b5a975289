/// <summary>
/// Scan direction settings; values 0, 1, 2, 4, 8, 16 skip 3, so they aren't contiguous.
/// </summary>
internal enum FilterSettings
{
    HorizontalTopBottom = 0,
    HorizontalBottomTop = 1,
    VerticalLeftRight = 2,
    VerticalRightLeft = 4,
    VerticalMixedLeftRight = 8,
    VerticalMixedRightLeft = 16,
}
