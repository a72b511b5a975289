/// <summary>
/// Dependency node whose value is bound to the given expression at construction.
/// </summary>
internal sealed class CellValue3 : DependencyNode
{
    public CellValue3(Expression expression)
    {
        this.BindValue(expression);
    }
}
