/*
 * Provides two shared fill descriptors, None and Group, that hold only a fill kind and are
 * compared and hashed by it. The constructor is private and the class sealed, so these two fields
 * are the only instances.
 */
using System.Diagnostics;

internal sealed class FillDataTypeSingleton : FillDescriptor
{
    private FillDataTypeSingleton(FillKind kind)
    {
        fillDataType = kind;
        Initialize(null);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FillDescriptor NoneInstance = new FillDataTypeSingleton(FillKind.None), GroupInstance = new FillDataTypeSingleton(FillKind.Group);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FillKind fillDataType;

    public override bool Equals(FillDescriptor other)
    {
        var singleton = other as FillDataTypeSingleton;
        // Null or any other descriptor type is unequal, even if it reports the same FillDataType.
        return singleton != null && fillDataType == singleton.fillDataType;
    }

    public override FillKind FillDataType
    {
        get
        {
            return fillDataType;
        }
    }

    public override int GetHashCode()
    {
        return (int)fillDataType;
    }
}
