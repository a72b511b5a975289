/// <summary>
/// Single query that reports whether the implementing object is enabled.
/// </summary>
internal interface IEnableable
{
    bool IsEnabled();
}
