/// <summary>
/// Abstract base type for the tables that TableRegistry creates.
/// </summary>
internal abstract class TableBase
{
    protected TableBase()
    {
    }
}
