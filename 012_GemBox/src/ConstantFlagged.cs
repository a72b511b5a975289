/// <summary>
/// Record over an unmanaged numeric T that only stores the v2Compatible flag.
/// </summary>
internal sealed class ConstantFlagged<T> : RecordBase<T> where T : unmanaged, INumeric<T>
{
    private readonly bool _v2Compatible;

    public ConstantFlagged(bool v2Compatible) => this._v2Compatible = v2Compatible;
}
