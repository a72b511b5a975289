/// <summary>
/// Empty sealed class with no fields and only a parameterless constructor.
/// </summary>
internal sealed class Placeholder
{
    public Placeholder()
    {
    }
}
