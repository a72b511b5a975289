/// <summary>
/// String table subclass that adds nothing to the base StringTable.
/// </summary>
internal sealed class EmptyStringTable : StringTable
{
    public EmptyStringTable()
    {
    }
}
