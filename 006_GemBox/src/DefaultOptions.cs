/// <summary>
/// Adds nothing to FieldFormatterBase, so all of its behavior is inherited.
/// </summary>
internal sealed class DefaultOptions : FieldFormatterBase
{
}
