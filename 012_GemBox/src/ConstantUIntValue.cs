/*
 * Supplies a fixed uint through DeferredValueTable: GetValue returns the constructor argument,
 * HasValue always reports true and GetFixedLength reports zero.
 */
using System.Diagnostics;

internal sealed class ConstantUIntValue : DeferredValueTable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint value;

    internal ConstantUIntValue(uint value)
    {
        this.value = value;
    }

    public override uint GetValue()
    {
        return this.value;
    }

    protected override bool HasValue()
    {
        return true;
    }

    protected override uint GetFixedLength()
    {
        return 0u;
    }
}
