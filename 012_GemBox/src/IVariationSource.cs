/// <summary>
/// Reports whether it is enabled and which search scope applies.
/// </summary>
internal interface IVariationSource
{
    bool IsEnabled();
    SearchScope GetScope();
}
