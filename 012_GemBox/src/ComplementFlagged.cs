/// <summary>
/// Filter over an unmanaged numeric T that only stores the v2Compatible flag.
/// </summary>
internal sealed class ComplementFlagged<T> : Filter<T> where T : unmanaged, INumeric<T>
{
    private readonly bool _v2Compatible;

    public ComplementFlagged(bool v2Compatible) => this._v2Compatible = v2Compatible;
}
