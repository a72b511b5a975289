/*
 * WMF LineTo record holding a 16-bit point. The record body stores Y before X. Draw forwards the
 * point to the visitor's current path through LineTo.
 */
using System;
using System.IO;
using System.Numerics;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_LINETO, Size = 5u)]
internal sealed class WmfLineTo : WmfRecordBase
{

    private short x;
    private short y;

    public WmfLineTo()
    {
    }

    public short GetX()
    {
        return x;
    }

    public void SetX(short value)
    {
        x = value;
    }

    public short GetY()
    {
        return y;
    }

    public void SetY(short value)
    {
        y = value;
    }

    public void SetPoint(Vector2 point)
    {
        // Convert.ToInt16 rounds to the nearest integer, ties to even, and throws
        // OverflowException for values outside -32768 to 32767.
        SetX(Convert.ToInt16(point.X));
        SetY(Convert.ToInt16(point.Y));
    }

    public Vector2 GetPoint()
    {
        return new Vector2(GetX(), GetY());
    }

    public override void Read(BinaryReader reader)
    {
        // Y precedes X in the body. Write keeps the same order after the base part.
        SetY(reader.ReadInt16());
        SetX(reader.ReadInt16());
    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(GetY());
        writer.Write(GetX());
    }

    protected override void AppendDetails(StringBuilder builder)
    {
        base.AppendDetails(builder);
        // Appends X and then Y after the base details, each preceded by its StringTable label.
        builder.Append(StringTable.GetString(-1060895122) + GetX().ToString());
        builder.Append(StringTable.GetString(-1060895212) + GetY().ToString());
    }

    public override void Draw(RecordVisitor visitor)
    {
        visitor.GetPath().LineTo(new Vector2(GetX(), GetY()), true, false);
    }

}
