/*
 * A fill descriptor that carries only a fill type. The constructor is private, so None and Group
 * are its only instances, and equality and hashing go by that type alone.
 */
using System.Diagnostics;

internal sealed class FillMode4 : FillDescriptor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly FillType fillType;

    private FillMode4(FillType fillType)
    {
        this.fillType = fillType;
        __n74834e6154115a893b472458(null);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static readonly FillDescriptor None = new FillMode4(FillType.None);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public static readonly FillDescriptor Group = new FillMode4(FillType.Group);

    public override FillType FillDataType => fillType;

    /// <summary>
    /// Any descriptor that is not a FillMode4 is unequal, even if it reports the same fill type.
    /// </summary>
    public override bool Equals(FillDescriptor other)
    {
        var mode = other as FillMode4;
        return mode != null && fillType == mode.fillType;
    }

    public override int GetHashCode() => (int)fillType;
}
