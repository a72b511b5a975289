/*
 * Holds one WMF rounded-rectangle record: corner height and corner width followed by the bottom,
 * right, top and left edges, all signed 16-bit. The six values are read and written in one fixed
 * order after the base header and printed as labeled lines. They are also converted from and to a
 * ClipRegion given as left, top, width and height.
 */
using System;
using System.Text;
using System.IO;
using External.Wmf;

/// <summary>
/// Size 9 counts 16-bit words: a three-word record header plus six parameters.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_ROUNDRECT, Size = 9)]
internal sealed class RoundRectRecord : WmfRecord2
{
    private short cornerHeight;
    private short cornerWidth;
    private short bottom;
    private short right;

    private short top;
    private short left;

    public short GetCornerHeight()
    {
        return cornerHeight;
    }

    public void SetCornerHeight(short a)
    {
        cornerHeight = a;
    }

    public short GetCornerWidth()
    {
        return cornerWidth;
    }

    public void SetCornerWidth(short a)
    {
        cornerWidth = a;
    }

    public short GetBottom()
    {
        return bottom;
    }

    public void SetBottom(short a)
    {
        bottom = a;
    }

    public short GetRight()
    {
        return right;
    }

    public void SetRight(short a)
    {
        right = a;
    }

    public short GetTop()
    {
        return top;
    }

    public void SetTop(short a)
    {
        top = a;
    }

    public short GetLeft()
    {
        return left;
    }

    public void SetLeft(short a)
    {
        left = a;
    }

    /// <summary>
    /// Both corner sizes take b, so records built here always have equal corner height and width.
    /// Each int is narrowed to short with no range check, so in the default unchecked context 40000
    /// wraps to -25536.
    /// </summary>
    public void InitializeFrom(ClipRegion a, int b)
    {
        SetCornerHeight((short)b);
        SetCornerWidth((short)b);
        SetTop((short)a.zpc());
        SetLeft((short)a.zpb());
        SetBottom((short)a.zpe());
        SetRight((short)a.zpd());
    }

    public ClipRegion GetBounds()
    {
        // The subtraction happens in int. For example, edges left 10, top 20, right 110 and bottom
        // 70 give a region at (10, 20) that is 100 wide and 50 high.
        return new ClipRegion(GetLeft(), GetTop(), GetRight() - GetLeft(), GetBottom() - GetTop());
    }

    public int GetCornerHeightAsInt()
    {
        return GetCornerHeight();
    }

    public override void __n0901b397232aadef4b66a7a3(BinaryReader a)
    {
        // This order has to match Write exactly, because the stream carries no markers that tell
        // the values apart.
        SetCornerHeight(a.ReadInt16());
        SetCornerWidth(a.ReadInt16());
        SetBottom(a.ReadInt16());
        SetRight(a.ReadInt16());
        SetTop(a.ReadInt16());
        SetLeft(a.ReadInt16());
    }

    public override void Write(BinaryWriter a)
    {
        base.Write(a);
        a.Write(GetCornerHeight());
        a.Write(GetCornerWidth());
        a.Write(GetBottom());
        a.Write(GetRight());
        a.Write(GetTop());
        a.Write(GetLeft());
    }

    protected override void Describe(StringBuilder a)
    {
        base.Describe(a);
        a.AppendLine(StringTable.GetLabel(-535789484) + GetCornerHeight().ToString());
        a.AppendLine(StringTable.GetLabel(-535789531) + GetCornerWidth().ToString());
        a.AppendLine(StringTable.GetLabel(-535789280) + GetBottom().ToString());
        a.AppendLine(StringTable.GetLabel(-535789229) + GetRight().ToString());
        a.AppendLine(StringTable.GetLabel(-535789243) + GetTop().ToString());
        a.AppendLine(StringTable.GetLabel(-535789195) + GetLeft().ToString());
    }
}
