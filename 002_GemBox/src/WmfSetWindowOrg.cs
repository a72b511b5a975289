/*
 * Window-origin metafile record. Read takes y then x as 16-bit signed values. Write emits the base
 * record data and then y and x in that same order. AppendDescription lists both values. Play
 * translates the drawing context by x and y.
 */
using System.IO;
using System.Text;

using External.Wmf;

/// <summary>
/// META_SETWINDOWORG metafile record.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_SETWINDOWORG, Size = 5u)]
sealed class WmfSetWindowOrg : WmfRecord2
{
    short x;
    short y;

    public WmfSetWindowOrg()
    {
    }

    public short GetX() => x;

    public void SetX(short a) => x = a;

    public short GetY() => y;

    public void SetY(short a) => y = a;

    public override void Read(BinaryReader reader)
    {
        // y comes before x in the record, and Write must keep this order.
        SetY(reader.ReadInt16());
        SetX(reader.ReadInt16());
    }

    public override void Write(BinaryWriter a)
    {
        // The base record data is written before the two fields.
        base.Write(a);

        a.Write(GetY());
        a.Write(GetX());
    }

    protected override void AppendDescription(StringBuilder a)
    {
        base.AppendDescription(a);

        a.AppendLine(ResourceStrings.ResolveString(1898316149) + GetY().ToString());
        a.AppendLine(ResourceStrings.ResolveString(1898316143) + GetX().ToString());
    }

    /// <summary>
    /// The origin is applied as a translation of the drawing context.
    /// </summary>
    public override void Play(DrawingContext2 a) => a.Translate(GetX(), GetY());
}
