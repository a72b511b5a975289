/// <summary>
/// Single boolean query that reports whether something is enabled.
/// </summary>
internal interface IHasFlag
{
    bool IsEnabled();
}
