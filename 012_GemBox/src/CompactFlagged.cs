/// <summary>
/// Filter over an unmanaged numeric T that only stores the v2Compatible flag.
/// </summary>
internal sealed class CompactFlagged<T>(bool v2Compatible) : Filter<T> where T : unmanaged, INumeric<T>
{
    private readonly bool _v2Compatible = v2Compatible;
}
