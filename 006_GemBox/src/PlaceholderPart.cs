/// <summary>
/// A PartBuilderBase subclass with only an empty constructor, adding no state or behavior of its
/// own.
/// </summary>
internal sealed class PlaceholderPart : PartBuilderBase
{
    public PlaceholderPart()
    {
    }
}
