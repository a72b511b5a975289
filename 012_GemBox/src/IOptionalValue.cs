/// <summary>
/// Nullable limit with a getter and a setter, plus an optional FilterType region.
/// </summary>
internal interface IOptionalValue
{
    int? Limit();
    void SetLimit(int? value);
    FilterType? Region();
}
