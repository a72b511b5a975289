/// <summary>
/// String table subclass with no members beyond the base.
/// </summary>
internal sealed class ReservedStringTable : StringTable
{
    public ReservedStringTable()
    {
    }
}
