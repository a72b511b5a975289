/*
 * Supplies two frozen fill descriptions, None and Group, that carry only their fill type. The
 * constructor is private, so these two fields are the only instances, and equality and hashing
 * depend only on that type.
 */
using System.Diagnostics;
namespace GemBox.DrawingML;
internal sealed class EmptyFillFormatData : FillFormatData
{
    private EmptyFillFormatData(FillFormatDataType fillDataType)
    {
        // Freeze runs inside the constructor, so the shared instances cannot be changed after they
        // are published.
        this.fillDataType = fillDataType; Freeze();
    }
    public override FillFormatDataType FillDataType
    {
        get { return fillDataType; }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FillFormatDataType fillDataType;
    public override bool Equals(FillFormatData other)
    {
        return other is EmptyFillFormatData data && fillDataType == data.fillDataType;
    }
    public override int GetHashCode() { return fillDataType.GetHashCode(); }
    public static readonly FillFormatData None = new EmptyFillFormatData(FillFormatDataType.None);
    public static readonly FillFormatData Group = new EmptyFillFormatData(FillFormatDataType.Group);
}
