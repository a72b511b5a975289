/*
 * Represents a WMF line-to record that holds one 16-bit point. It reads and writes the point,
 * appends it to a text description, and during playback passes it to the transformed path builder.
 */
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type=WmfRecordType.META_LINETO,Size=5)]
internal sealed class LineToRecord:WmfRecord2
{
    private	short	x,y;

    public LineToRecord()
    {
    }

    protected override void AppendDescription(StringBuilder var0)
    {
        base.AppendDescription(var0);

        var0.Append(ResourceStrings.ResolveString(1898316143)+GetX());
        var0.Append(ResourceStrings.ResolveString(1898316149)+GetY());
    }

    public short GetX()
    {
        return x;
    }

    public void SetX(short var0)
    {
        x=var0;
    }

    public short GetY()
    {
        return y;
    }

    public void SetY(short var0)
    {
        y=var0;
    }

    public void SetPoint(System.Numerics.Vector2 var0)
    {
        // Convert.ToInt16 rounds to nearest with ties to even (2.5 gives 2) and throws
        // OverflowException outside the Int16 range.
        SetX(System.Convert.ToInt16(var0.X));
        SetY(System.Convert.ToInt16(var0.Y));
    }

    public System.Numerics.Vector2 GetPoint()
    {
        return new System.Numerics.Vector2(GetX(),GetY());
    }

    public override void Read(BinaryReader var0)
    {
        // Y is stored before X; Write keeps the same order, and changing either one would
        // transpose the point.
        SetY((short)var0.ReadInt16());
        SetX((short)var0.ReadInt16());
    }

    public override void Write(BinaryWriter var0)
    {
        base.Write(var0);

        var0.Write(GetY());
        var0.Write(GetX());
    }

    public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 var0)
    {
        var0.GetPathBuilderTransformed().__n78b85eecddfe24352bcd92d1(new System.Numerics.Vector2(GetX(),GetY()),true,false);
    }
}
