/// <summary>
/// Stateless base whose subclasses each produce an integer through ComputeValue.
/// </summary>
internal abstract class ValueNode2
{
    public abstract int ComputeValue();
}
