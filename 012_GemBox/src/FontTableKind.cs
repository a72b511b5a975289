/// <summary>
/// Font table kinds: names, metrics or kern, with None as 0.
/// </summary>
internal enum FontTableKind
{
    None = 0,
    Names = 1,
    Metrics = 2,
    Kern = 3,
}
