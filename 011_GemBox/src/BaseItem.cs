/// <summary>
/// Adds no members; the public parameterless constructor lets ReadFrom create it.
/// </summary>
internal sealed class BaseItem : ReadableBase<BaseItem>
{
    public BaseItem()
    {
    }
}
