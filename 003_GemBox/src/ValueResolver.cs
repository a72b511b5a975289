/// <summary>
/// Abstract base whose ResolveValue returns a uint and outputs a nullable uint through result.
/// </summary>
internal abstract class ValueResolver {
    internal abstract uint ResolveValue(ValueWriter writer, out uint? result);

    protected ValueResolver() {
    }
}
