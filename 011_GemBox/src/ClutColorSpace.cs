/*
 * Wraps a ClutTable as an ElementPosition of kind Clut, taking its input and output counts from
 * the table. Two instances are equal only when the base comparison passes and their tables are
 * equal.
 */
using System;
using System.Diagnostics;

internal sealed class ClutColorSpace : ElementPosition, IEquatable<ClutColorSpace>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ClutTable table;

    /// <summary>
    /// The fallbacks of 1 only let the base constructor run when the table is null; the body then
    /// throws ArgumentNullException.
    /// </summary>
    public ClutColorSpace(ClutTable table) : base(ColorSpaceKind.Clut, table?.GetInputCount() ?? 1, table?.GetOutputCount() ?? 1)
    {
        this.table = table ?? throw new ArgumentNullException(StringTable.Get(-1060744598));
    }

    public ClutTable GetTable()
    {
        return table;
    }

    public override bool Equals(ElementPosition other)
    {
        if (base.Equals(other) && other is ClutColorSpace space)
            return GetTable().Equals(space.GetTable());

        return false;
    }

    public bool Equals(ClutColorSpace other)
    {
        return Equals((ElementPosition)other);
    }
}
