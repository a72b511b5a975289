/// <summary>
/// Abstract base with only a protected parameterless constructor and no members.
/// </summary>
internal abstract class ReservedBase
{
    protected ReservedBase()
    {
    }
}
