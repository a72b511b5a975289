/*
 * Holds a WMF rectangle record's four 16-bit edges, reads and writes them in bottom, right, top,
 * left order, converts to and from Bounds, and draws the rectangle through a DrawContext.
 */
using System;
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type =MetafileRecordType.META_RECTANGLE, Size =7)]
internal sealed class RectFillElement : WmfRecord2
{
    private short _bottom;
    private short _left;
    private short _right;
    private short _top;

    public RectFillElement()
    {
    }

    public short GetBottom() => _bottom;

    public void SetBottom(short value)
    {
        _bottom = value;
    }

    public short GetLeft() => _left;

    public void SetLeft(short value)
    {
        _left = value;
    }

    public short GetRight() => _right;

    public void SetRight(short value)
    {
        _right = value;
    }

    public short GetTop() => _top;

    public void SetTop(short value)
    {
        _top = value;
    }

    /// <summary>
    /// Each edge is cast to short, so it has to fit the 16-bit range the record stores.
    /// </summary>
    public void LoadBounds(Bounds value)
    {
        SetTop((short) value.GetTop());
        SetLeft((short) value.GetLeft());
        SetBottom((short) value.GetBottom());
        SetRight((short) value.GetRight());
    }

    /// <summary>
    /// Position comes from left and top; width is right−left and height is bottom−top. Left 10, top
    /// 20, right 110, bottom 70 gives (10, 20, 100, 50).
    /// </summary>
    public Bounds GetBounds()
    {
        return new Bounds(GetLeft(), GetTop(), GetRight() - GetLeft(), GetBottom() - GetTop());
    }

    /// <summary>
    /// Fields come off the stream as bottom, right, top, left, the same order WriteTo uses; reading
    /// them in any other order would swap edges.
    /// </summary>
    public override void ReadFrom(BinaryReader reader)
    {
        SetBottom(reader.ReadInt16());
        SetRight(reader.ReadInt16());
        SetTop(reader.ReadInt16());
        SetLeft(reader.ReadInt16());
    }

    /// <summary>
    /// The base part is written first, then the four edges in the order ReadFrom expects.
    /// </summary>
    public override void WriteTo(BinaryWriter writer)
    {
        base.WriteTo(writer);
        writer.Write(GetBottom());
        writer.Write(GetRight());
        writer.Write(GetTop());
        writer.Write(GetLeft());
    }

    protected override void AppendDetails(StringBuilder stringBuilder)
    {
        base.AppendDetails(stringBuilder);
        stringBuilder.AppendLine(ResourceStrings.GetString(-1865299727) + GetBottom().ToString());
        stringBuilder.AppendLine(ResourceStrings.GetString(-1865299730) + GetRight().ToString());
        stringBuilder.AppendLine(ResourceStrings.GetString(-1865299748) + GetTop().ToString());
        stringBuilder.AppendLine(ResourceStrings.GetString(-1865299764) + GetLeft().ToString());
    }

    public override void EmitTo(DrawContext emf)
    {
        emf.GetRenderer().DrawRectangle(GetBounds(), true, true);
    }
}
