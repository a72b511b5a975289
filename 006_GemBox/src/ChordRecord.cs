using System;
using System.Drawing;
using System.IO;
using System.Text;
using External.Wmf;

// WMF chord.
[WmfRecord(Type = MetafileRecordType.META_CHORD, Size = 11)]
sealed class ChordRecord : WmfRecord2
{
    /// <summary>Gets or sets the y-coordinate of the cord's ending point, in logical units.</summary>
    short point2Y;

    /// <summary>Gets or sets the x-coordinate of the cord's ending point, in logical units.</summary>
    short point2X;

    /// <summary>Gets or sets the y-coordinate of the cord's starting point, in logical units.</summary>
    short point1Y;

    /// <summary>Gets or sets the x-coordinate of the cord's starting point, in logical units.</summary>
    short point1X;

    /// <summary>Gets or sets the y-coordinate of the lower-right corner of the bounding rectangle of the chord's ellips, in logical units.</summary>
    short rectBottom;

    /// <summary>Gets or sets the x-coordinate of the lower-right corner of the bounding rectangle of the chord's ellips, in logical units.</summary>
    short rectRight;

    /// <summary>Gets or sets the y-coordinate of the upper-left corner of the bounding rectangle of the chord's ellips, in logical units.</summary>
    short rectTop;

    /// <summary>Gets or sets the x-coordinate of the upper-left corner of the bounding rectangle of the chord's ellips, in logical units.</summary>
    short rectLeft;

    /// <summary> 
    /// The method is used internally.
    /// </summary>
    public ChordRecord()
        : base()
    {
    }

    public short GetPoint2Y()
    {
        return point2Y;
    }

    public void SetPoint2Y(short value)
    {
        point2Y = value;
    }

    public short GetPoint2X()
    {
        return point2X;
    }

    public void SetPoint2X(short value)
    {
        point2X = value;
    }

    public short GetPoint1Y()
    {
        return point1Y;
    }

    public void SetPoint1Y(short value)
    {
        point1Y = value;
    }

    public short GetPoint1X()
    {
        return point1X;
    }

    public void SetPoint1X(short value)
    {
        point1X = value;
    }

    public short GetRectBottom()
    {
        return rectBottom;
    }

    public void SetRectBottom(short value)
    {
        rectBottom = value;
    }

    public short GetRectRight()
    {
        return rectRight;
    }

    public void SetRectRight(short value)
    {
        rectRight = value;
    }

    public short GetRectTop()
    {
        return rectTop;
    }

    public void SetRectTop(short value)
    {
        rectTop = value;
    }

    public short GetRectLeft()
    {
        return rectLeft;
    }

    public void SetRectLeft(short value)
    {
        rectLeft = value;
    }

    /// <summary>
    /// Each coordinate is cast to short with no range check, so values outside -32768..32767 wrap;
    /// for example, 40000 becomes -25536.
    /// </summary>
    public void SetBounds(Rectangle rect, Point starting, Point ending)
    {
        SetPoint2Y((short)ending.Y);
        SetPoint2X((short)ending.X);
        SetPoint1Y((short)starting.Y);
        SetPoint1X((short)starting.X);
        SetRectBottom((short)rect.Bottom);
        SetRectRight((short)rect.Right);
        SetRectTop((short)rect.Top);
        SetRectLeft((short)rect.Left);
    }

    /// <summary>
    /// Fields are read in the same order WriteTo writes them: ending point Y then X, starting point
    /// Y then X, then bottom, right, top and left. Changing one order without the other swaps
    /// coordinates.
    /// </summary>
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        SetPoint2Y(reader.ReadInt16());
        SetPoint2X(reader.ReadInt16());
        SetPoint1Y(reader.ReadInt16());
        SetPoint1X(reader.ReadInt16());
        SetRectBottom(reader.ReadInt16());
        SetRectRight(reader.ReadInt16());
        SetRectTop(reader.ReadInt16());
        SetRectLeft(reader.ReadInt16());
    }

    public override void WriteTo(BinaryWriter writer)
    {
        // The base record data is written before the eight 16-bit fields, so this record carries
        // 16 bytes of its own after the base part.
        base.WriteTo(writer);

        writer.Write(GetPoint2Y());
        writer.Write(GetPoint2X());
        writer.Write(GetPoint1Y());
        writer.Write(GetPoint1X());
        writer.Write(GetRectBottom());
        writer.Write(GetRectRight());
        writer.Write(GetRectTop());
        writer.Write(GetRectLeft());
    }

    /// <summary>
    /// The output lines follow the serialized field order, which makes a dump easy to match against
    /// raw bytes.
    /// </summary>
    protected override void AppendDetails(StringBuilder info)
    {
        base.AppendDetails(info);

        info.AppendLine("EndY: " + GetPoint2Y().ToString());
        info.AppendLine("EndX: " + GetPoint2X().ToString());
        info.AppendLine("StartY: " + GetPoint1Y().ToString());
        info.AppendLine("StartX: " + GetPoint1X().ToString());
        info.AppendLine("Bottom: " + GetRectBottom().ToString());
        info.AppendLine("Right: " + GetRectRight().ToString());
        info.AppendLine("Top: " + GetRectTop().ToString());
        info.AppendLine("Left: " + GetRectLeft().ToString());
    }
}
