/// <summary>
/// An empty sealed class with no members, state or behavior.
/// </summary>
internal sealed class DefaultPlaceholder
{
}
